using System;

namespace Gardalor.RealTimeFrameProviding
{
    [Serializable]
    [GardalorSerializable]
    public class EventDescription
    {
        public Guid Id { get; set; }

        public string Name { get; set; }
    }
}
