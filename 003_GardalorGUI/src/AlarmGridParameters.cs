using System.Collections.Generic;
using Gardalor.Config;

namespace Gardalor.GUI
{
    using System.Windows;
    using System.Windows.Controls;

    public class AlarmGridParameters
    {
        public ChannelDisplayModes ChannelDisplayMode { get; set; }

        /// <summary>
        /// Gets or sets the grid types that are allowed
        /// </summary>
        public List<GridTypes> GridTypesAllowed { get; set; }

        public bool IsGridLinesDisabled { get; set; }

        /// <summary>
        /// If not null then no more than one event of the same Channel/Sensor will be shown within the specified period
        /// </summary>
        public int? LimitAlertPeriodSecs { get; set; }

        public GridTypes AlarmMonitorGridType { get; set; }

        public bool CanOpenChannelInFullScreen { get; set; }

        public IGridTypesController GridTypesController { get; set; }
    }
}
