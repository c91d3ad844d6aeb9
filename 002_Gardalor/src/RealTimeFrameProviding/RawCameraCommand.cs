using System;

namespace Gardalor.RealTimeFrameProviding
{
    [Serializable]
    public abstract class RawCameraCommand
    {
    }
}
