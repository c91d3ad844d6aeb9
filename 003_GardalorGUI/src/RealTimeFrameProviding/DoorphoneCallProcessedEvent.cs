using System;

namespace Gardalor.RealTimeFrameProviding
{
    [Serializable]
    [GardalorSerializable]
    public class DoorphoneCallProcessedEvent : SystemEventBase
    {
        public Guid AcceptorId { get; set; }

        public DateTime EventTime { get; set; }
    }
}
