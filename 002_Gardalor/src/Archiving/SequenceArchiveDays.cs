using System;

namespace Gardalor.Archiving
{
    public class SequenceArchiveDays : IComparable<SequenceArchiveDays>
    {
        public SequenceArchiveDays(DateTime startDateTime, DateTime endDateTime, Guid channelId)
        {
            ChannelId = channelId;
            StartDateTime = startDateTime;
            EndDateTime = endDateTime;
        }

        public Guid ChannelId { get; set; }
        public DateTime StartDateTime { get; set; }
        public DateTime EndDateTime { get; set; }

        public int CompareTo(SequenceArchiveDays other)
        {
            var result = StartDateTime.CompareTo(other.StartDateTime);
            return result != 0 ? result : EndDateTime.CompareTo(other.EndDateTime);
        }
    }
}
