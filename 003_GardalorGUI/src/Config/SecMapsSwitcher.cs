using System;
using System.Collections.Generic;

namespace Gardalor.Config
{
    [Serializable]
    [GardalorSerializable]
    public class SecMapsSwitcher
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public int Interval { get; set; }

        public List<SecMap> Maps { get; set; } = new List<SecMap>();
    }
}
