using System;

namespace Gardalor.Archiving.InteractiveSearch
{
    [Serializable]
    public class InteractiveSearchChannelParams
    {
        public Guid Channel { get; set; }

        public DateTime FromTime { get; set; }

        public DateTime ToTime { get; set; }

        public Guid StartObject { get; set; }
    }
}
