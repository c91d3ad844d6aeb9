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

        public GridCellConfig ModifyOrCreateCellConfig(int cellPositionInGrid, Guid channelId)
        {
            var cell = ViewCellConfigs.FirstOrDefault(c => c.CellPositionInGrid == cellPositionInGrid);
            if (cell == null)
            {
                cell = new ViewCellConfig(cellPositionInGrid, new GridCellConfig { ChannelGuid = channelId });
                ViewCellConfigs.Add(cell);
                return cell.CellConfig;
            }

            if (cell.CellConfig == null)
            {
                cell.CellConfig = new GridCellConfig();
            }

            cell.CellConfig.ChannelGuid = channelId;
            return cell.CellConfig;
        }

        public void ModifyOrCreateCellConfig(ViewCellConfig viewCellConfig)
        {
            ViewCellConfigs.RemoveAll(c => c.CellPositionInGrid == viewCellConfig.CellPositionInGrid);
            ViewCellConfigs.Add(viewCellConfig);
        }

        public bool RemoveCellConfigByPosition(int cellPositionInGrid)
        {
            return ViewCellConfigs.RemoveAll(c => c.CellPositionInGrid == cellPositionInGrid) > 0;
        }

        public void ExchangeCells(int firstCellPosition, int secondCellPosition)
        {
            var first = ViewCellConfigs.FirstOrDefault(c => c.CellPositionInGrid == firstCellPosition);
            var second = ViewCellConfigs.FirstOrDefault(c => c.CellPositionInGrid == secondCellPosition);
            if (first != null)
            {
                first.CellPositionInGrid = secondCellPosition;
            }
            if (second != null)
            {
                second.CellPositionInGrid = firstCellPosition;
            }
        }

        public bool EqualsViewCellConfigs(LocalViewVm other)
        {
            if (other == null || other.GridType != GridType || other.ViewCellConfigs.Count != ViewCellConfigs.Count)
            {
                return false;
            }

            return ViewCellConfigs.All(cell => other.ViewCellConfigs.Any(otherCell =>
                otherCell.CellPositionInGrid == cell.CellPositionInGrid &&
                otherCell.CellConfig?.ChannelGuid == cell.CellConfig?.ChannelGuid &&
                otherCell.CellConfig?.Mode == cell.CellConfig?.Mode));
        }

        public bool IsAlarmCell(int cellPositionInGrid)
        {
            return AlarmPlaces.Contains(cellPositionInGrid);
        }

        public void SetCellAlarmStatus(int cellPositionInGrid, bool isAlarmCell)
        {
            AlarmPlaces.Remove(cellPositionInGrid);
            if (isAlarmCell)
            {
                AlarmPlaces.Add(cellPositionInGrid);
            }
        }

        /// <summary>
        /// Ячейки, переведенные в архив на время просмотра вида, при уходе с вида возвращаются в реальное время.
        /// </summary>
        public void ResetLocalViewIfNeeded()
        {
            foreach (var cell in ViewCellConfigs)
            {
                if (cell.CellConfig != null && cell.CellConfig.Mode != GridCellMode.Realtime)
                {
                    cell.CellConfig.Mode = GridCellMode.Realtime;
                }
            }
        }
    }
}
