using System;

namespace Gardalor.RealTimeFrameProviding
{
    [Serializable]
    [GardalorSerializable]
    public class EstablishedInfoChannelConnectionEvent : SystemEventBase
    {
        public bool IsJustStarted { get; set; }
    }
}
