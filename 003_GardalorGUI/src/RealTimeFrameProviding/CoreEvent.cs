using System;

namespace Gardalor.RealTimeFrameProviding
{
    [Serializable]
    [GardalorSerializable]
    public class CoreEvent
    {
        private CoreEvent(SystemEventBase systemEvent, EventInitiator initiator, EventCategories category)
        {
            SystemEvent = systemEvent;
            Initiator = initiator;
            Category = category;
            Time = DateTime.UtcNow;
        }

        public SystemEventBase SystemEvent { get; }

        public EventInitiator Initiator { get; }

        public EventCategories Category { get; }

        public DateTime Time { get; }

        public static CoreEvent CreateSystemEvent(SystemEventBase systemEvent, EventInitiator initiator, EventCategories category)
        {
            if (systemEvent == null)
                throw new ArgumentNullException(nameof(systemEvent));

            return new CoreEvent(systemEvent, initiator, category);
        }
    }
}
