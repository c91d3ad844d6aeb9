using System;

namespace Gardalor.Config
{
    [Serializable]
    [GardalorSerializable]
    public class SecPlan
    {
        public Guid Id { get; set; }

        public string Name { get; set; }
    }
}
