using System;
using Gardalor.Config;

namespace Gardalor.RealTimeFrameProviding
{
    [Serializable]
    [GardalorSerializable]
    public class CmnConfigChangedEvent : RawEvent
    {
        public CommonConfig CmnConf { get; set; }
    }
}
