using System;
using System.Collections.Generic;

namespace Gardalor.Config
{
    [Serializable]
    [GardalorSerializable]
    public class SecPlan
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public List<PlansCamera> Cameras { get; set; } = new List<PlansCamera>();

        public byte[] Image { get; set; }
    }
}
