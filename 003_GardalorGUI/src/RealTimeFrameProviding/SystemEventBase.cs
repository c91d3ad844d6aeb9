using System;

namespace Gardalor.RealTimeFrameProviding
{
    [Serializable]
    [GardalorSerializable]
    public abstract class SystemEventBase
    {
    }
}
