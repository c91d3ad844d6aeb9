using System;
using System.Collections.Generic;

namespace Gardalor.Config
{
    [Serializable]
    [GardalorSerializable]
    public class SecMap
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public GridTypes GridType { get; set; }

        public List<Guid> Channels { get; set; } = new List<Guid>();
    }
}
