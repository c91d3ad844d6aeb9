using System;

namespace Gardalor.Archiving
{
    [Serializable]
    public class FramePartLink
    {
        public Guid GroupId { get; set; }

        public Guid ChannelId { get; set; }

        public DateTime timestmp { get; set; }

        public double ColorDistance { get; set; }
    }
}
