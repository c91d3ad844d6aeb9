using System;

namespace Gardalor.RealTimeFrameProviding
{
    [Serializable]
    [GardalorSerializable]
    public class CoreEvent
    {
        /// <summary>
        /// Channel id of a system event, which belongs to no channel.
        /// </summary>
        public static readonly Guid SystemEventId = Guid.Empty;

        private CoreEvent(SystemEventBase systemEvent, EventInitiator initiator, EventCategories category)
        {
            SystemEvent = systemEvent;
            Initiator = initiator;
            Category = category;
            Time = DateTime.UtcNow;
        }

        private CoreEvent(Guid channelId, RawEvent rawEvent, EventInitiator initiator, EventCategories category)
        {
            ChannelId = channelId;
            RawEvent = rawEvent;
            Initiator = initiator;
            Category = category;
            Time = DateTime.UtcNow;
        }

        public SystemEventBase SystemEvent { get; }

        public Guid ChannelId { get; }

        public RawEvent RawEvent { get; }

        public EventInitiator Initiator { get; }

        public EventCategories Category { get; }

        public DateTime Time { get; }

        public static CoreEvent CreateSystemEvent(SystemEventBase systemEvent, EventInitiator initiator,
            EventCategories category = EventCategories.ApplicationUI)
        {
            if (systemEvent == null)
                throw new ArgumentNullException(nameof(systemEvent));

            return new CoreEvent(systemEvent, initiator, category);
        }

        public static CoreEvent CreateChannelEvent(Guid channelId, RawEvent rawEvent, EventInitiator initiator,
            EventCategories category = EventCategories.Unknown)
        {
            if (rawEvent == null)
                throw new ArgumentNullException(nameof(rawEvent));

            return new CoreEvent(channelId, rawEvent, initiator, category);
        }
    }
}
