using System;
using System.Collections.Generic;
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
    }
}
