/*
 * Reports the client's monitor setup: its creation monitor, multi-monitor mode, use and enablement
 * of overview and alarm grids with their monitor numbers, and the current monitor's starting view
 * id.
 */
using System;

namespace Gardalor.GUI
{
    public interface IMonitorConfigProvider
    {
        int ClientCreatedOnMonitor { get; }

        bool ClientIsMultiMonitoringMode { get; }

        bool UseOverviewGrid { get; }

        bool UseAlarmGrid { get; }

        bool IsOverviewMonitorEnabled { get; }

        int OverviewMonitorNumber { get; }

        bool IsAlarmMonitorEnabled { get; }

        int AlarmMonitorNumber { get; }

        Guid FindCurrentMonitorStartingViewId();
    }
}
