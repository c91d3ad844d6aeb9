using System;
using System.Collections.Generic;

namespace Gardalor.Config
{
    [Serializable]
    [GardalorSerializable]
    public class LocalConfig
    {
        public bool IsAlarmMonitorEnabled;

        public int AlarmMonitorMonitorNum;

        public int OverviewMonitorNumber = -1;

        public Dictionary<int, Guid> StartingViewsForMonitors = new Dictionary<int, Guid>();

        public void ValidateAndRepair()
        {
            if (StartingViewsForMonitors == null)
            {
                StartingViewsForMonitors = new Dictionary<int, Guid>();
            }
        }
    }
}
