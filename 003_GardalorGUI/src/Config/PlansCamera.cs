using System;

namespace Gardalor.Config
{
    [Serializable]
    [GardalorSerializable]
    public class PlansCamera
    {
        public Guid channel_id { get; set; }

        public double angle { get; set; }

        public double x { get; set; }

        public double y { get; set; }
    }
}
