using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Config;

namespace Gardalor.GUI.LocalViews
{
    public class LocalViewVm : BaseViewVm
    {
        public LocalViewVm(Guid id, string name, GridTypes gridType, ViewType viewType)
            : this(id, name, gridType, new List<ViewCellConfig>(), viewType)
        {
        }

        public LocalViewVm(Guid id, string name, GridTypes gridType, List<ViewCellConfig> viewCellConfigs, ViewType viewType)
        {
            Id = id;
            Name = name;
            GridType = gridType;
            ViewCellConfigs = viewCellConfigs ?? new List<ViewCellConfig>();
            ViewType = viewType;
            AlarmPlaces = new List<int>();
        }

        public GridTypes GridType
        {
            get { return NotifyPropertyGet(() => GridType); }
            set { NotifyPropertySet(() => GridType, value); }
        }

        public ViewType ViewType { get; }

        public List<ViewCellConfig> ViewCellConfigs { get; }

        public List<int> AlarmPlaces { get; set; }

        public int GetFirstFreeCellPositionOrDefault()
        {
            var capacity = GridType.TypeCapacity();
            for (var position = 0; position < capacity; position++)
            {
                if (ViewCellConfigs.All(cell => cell.CellPositionInGrid != position))
                {
                    return position;
                }
            }

            return -1;
        }

        public void ModifyOrCreateCellConfig(int cellPositionInGrid, Guid channelId)
        {
            var cell = ViewCellConfigs.FirstOrDefault(c => c.CellPositionInGrid == cellPositionInGrid);
            if (cell == null)
            {
                ViewCellConfigs.Add(new ViewCellConfig(cellPositionInGrid, new GridCellConfig { ChannelGuid = channelId }));
                return;
            }

            if (cell.CellConfig == null)
            {
                cell.CellConfig = new GridCellConfig();
            }

            cell.CellConfig.ChannelGuid = channelId;
        }
    }
}
