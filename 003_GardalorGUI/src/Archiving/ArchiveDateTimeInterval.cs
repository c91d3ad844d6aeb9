using System;

namespace Gardalor.Archiving
{
    public class ArchiveDateTimeInterval
    {
        public ArchiveDateTimeInterval(Guid channelId, DateTime startArchiveDateTime, DateTime endArchiveDateTime)
        {
            ChannelId = channelId;
            StartArchiveDateTime = startArchiveDateTime;
            EndArchiveDateTime = endArchiveDateTime;
        }

        public Guid ChannelId { get; }

        public DateTime StartArchiveDateTime { get; }

        public DateTime EndArchiveDateTime { get; }
    }
}
