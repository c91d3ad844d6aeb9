using System;

namespace Gardalor.Archiving
{
    [Serializable]
    public class FramePartLink : FrameLink
    {
        public Guid id { get; set; }

        public Guid GroupId { get; set; }

        public Guid ChannelId { get; set; }

        public byte[] index { get; set; }

        public FramePartLinkType FramePartLinkType { get; set; }

        public double ColorDistance { get; set; }
    }
}
