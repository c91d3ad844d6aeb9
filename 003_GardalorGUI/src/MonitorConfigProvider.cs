/*
 * Answers monitor layout questions for the client. It reads alarm and overview monitor settings
 * from LocalConfig, and reads the monitor the client was created on and the multi-monitor mode
 * from MultiMonitorsController. The grid flags compare these two sources.
 */
using System;
using System.Collections.Generic;
using Gardalor.Config;

namespace Gardalor.GUI
{
    public class MonitorConfigProvider : IMonitorConfigProvider
    {
        private readonly LocalConfig _localConfig;
        private readonly Dictionary<int, Guid> _startingViewsForMonitors;

        public MonitorConfigProvider(LocalConfig localConfig)
        {
            _localConfig = localConfig;

            // The starting-view map is taken once here; FindCurrentMonitorStartingViewId only
            // reads it.
            _startingViewsForMonitors = localConfig.StartingViewsForMonitors;
        }

        public int ClientCreatedOnMonitor => MultiMonitorsController.CurrentClientCreatedOnMonitor;

        public int AlarmMonitorNumber => _localConfig.AlarmMonitorMonitorNum;

        public int OverviewMonitorNumber => _localConfig.OverviewMonitorNumber;

        public bool IsAlarmMonitorEnabled => _localConfig.IsAlarmMonitorEnabled;

        /// <summary>
        /// A negative overview monitor number means the overview monitor is off, so -1 gives false.
        /// </summary>
        public bool IsOverviewMonitorEnabled => OverviewMonitorNumber >= 0;

        /// <summary>
        /// True only when this client sits on the overview monitor, e.g. overview monitor 2 and
        /// client created on 2.
        /// </summary>
        public bool UseOverviewGrid => IsOverviewMonitorEnabled &&
                                       OverviewMonitorNumber == ClientCreatedOnMonitor;

        public bool UseAlarmGrid => IsAlarmMonitorEnabled &&
                                    AlarmMonitorNumber == ClientCreatedOnMonitor;


        public bool ClientIsMultiMonitoringMode => MultiMonitorsController.IsMultiMonitoringMode;


        public Guid FindCurrentMonitorStartingViewId()
        {
            var windowNumber = MultiMonitorsController.CurrentClientCreatedOnMonitor;
            // Monitors with no entry in the map get Guid.Empty, so callers can tell that no
            // starting view was set.
            if (!_startingViewsForMonitors.ContainsKey(windowNumber))
            {
                return Guid.Empty;
            }
            return _startingViewsForMonitors[windowNumber];
        }
    }
}
