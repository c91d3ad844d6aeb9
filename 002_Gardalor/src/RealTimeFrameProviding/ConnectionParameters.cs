using System;

namespace Gardalor.RealTimeFrameProviding
{
    [Serializable]
    public class ConnectionParameters
    {
    }
}
