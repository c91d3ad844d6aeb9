using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Config;

namespace Gardalor.ClientServer.RemoteClientControl
{
    [Serializable]
    [GardalorSerializable]
    public class ViewInfo
    {
        public Guid ViewInfoId { get; set; }

        public string ViewName { get; set; }

        public GridTypes GridType { get; set; }

        public List<GridCellParameters> GridCells { get; set; } = new List<GridCellParameters>();

        public bool IsSimilar(ViewInfo other)
        {
            if (other == null || other.ViewInfoId != ViewInfoId || other.GridType != GridType)
                return false;

            var cells = GridCells.OrderBy(cell => cell.CellIndex).ToList();
            var otherCells = other.GridCells.OrderBy(cell => cell.CellIndex).ToList();
            return cells.Count == otherCells.Count
                && cells.Zip(otherCells, (a, b) => a.CellIndex == b.CellIndex && a.ChannelId == b.ChannelId && a.IsArchive == b.IsArchive).All(same => same);
        }
    }
}
