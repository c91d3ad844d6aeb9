using System;

namespace Gardalor.RealTimeFrameProviding
{
    [Serializable]
    [GardalorSerializable]
    public class RawEvent
    {
        public DateTime EventTime { get; set; }
    }
}
