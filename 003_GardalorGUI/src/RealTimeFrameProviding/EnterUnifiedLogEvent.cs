using System;

namespace Gardalor.RealTimeFrameProviding
{
    [Serializable]
    [GardalorSerializable]
    public class EnterUnifiedLogEvent : SystemEventBase
    {
    }
}
