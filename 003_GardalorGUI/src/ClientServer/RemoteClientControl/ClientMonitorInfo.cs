using System;
using Gardalor.Config;

namespace Gardalor.ClientServer.RemoteClientControl
{
    [Serializable]
    [GardalorSerializable]
    public class ClientMonitorInfo
    {
        public ClientMonitorInfo(MonitorInfo monitorInfo, GridModes gridMode)
        {
            MonitorInfo = monitorInfo;
            GridMode = gridMode;
        }

        public MonitorInfo MonitorInfo { get; }

        public GridModes GridMode { get; }
    }
}
