using System;

namespace Gardalor.Config
{
    [Serializable]
    [GardalorSerializable]
    public class SecMap
    {
        public Guid Id { get; set; }
    }
}
