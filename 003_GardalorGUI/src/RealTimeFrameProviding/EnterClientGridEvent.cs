using System;

namespace Gardalor.RealTimeFrameProviding
{
    [Serializable]
    [GardalorSerializable]
    public class EnterClientGridEvent : SystemEventBase
    {
        public EnterClientGridEvent(int gridType)
        {
            GridType = gridType;
        }

        public int GridType { get; }
    }
}
