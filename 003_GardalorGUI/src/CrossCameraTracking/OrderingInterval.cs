using System;

namespace Gardalor.GUI.CrossCameraTracking
{
    internal class OrderingInterval : IOrderingInterval
    {
        public OrderingInterval(Guid channelId, DateTime dateTimeUtcStart, DateTime dateTimeUtcEnd)
        {
            ChannelId = channelId;
            DateTimeUtcStart = dateTimeUtcStart;
            DateTimeUtcEnd = dateTimeUtcEnd;
        }

        public Guid ChannelId { get; }

        public DateTime DateTimeUtcStart { get; }

        public DateTime DateTimeUtcEnd { get; set; }
    }
}
