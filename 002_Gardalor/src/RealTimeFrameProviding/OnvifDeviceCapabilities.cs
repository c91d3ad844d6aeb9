using System;

namespace Gardalor.RealTimeFrameProviding
{
    [Serializable]
    public class OnvifDeviceCapabilities
    {
    }
}
