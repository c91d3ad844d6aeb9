using System;
using Gardalor.ClientServer.RemoteClientControl;

namespace Gardalor.ClientServer.Videowall
{
    [Serializable]
    [GardalorSerializable]
    public class VideowallMonitor
    {
        public Guid MonitorId { get; set; }

        public MonitorInfo NullableMonitorInfo { get; set; }
    }
}
