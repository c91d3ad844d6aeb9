using System;

namespace Gardalor.RealTimeFrameProviding
{
    [Serializable]
    [GardalorSerializable]
    public class ExternalNetworkPortInfo
    {
        public int PortValue { get; }

        public bool IsExternallyDefined { get; }

        public ExternalNetworkPortInfo(int portValue, bool isExternallyDefined)
        {
            PortValue = portValue;
            IsExternallyDefined = isExternallyDefined;
        }
    }
}
