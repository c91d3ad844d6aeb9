using System;

namespace Gardalor.Archiving
{
    public class ArchiveChannelInfo
    {
        public Guid ChannelId { get; set; }

        public DateTime? FirstFrameTime { get; set; }

        public DateTime? LastFrameTime { get; set; }
    }
}
