using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl
{
    [Serializable]
    [GardalorSerializable]
    public class MonitorInfo
    {
        public List<ViewInfo> ViewInfos { get; set; } = new List<ViewInfo>();
    }
}
