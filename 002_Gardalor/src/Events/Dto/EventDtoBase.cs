using System;

namespace Gardalor.Events.Dto
{
    [Serializable]
    public abstract class EventDtoBase
    {
        public string EventType { get; }

        protected EventDtoBase(string eventType)
        {
            EventType = eventType;
        }
    }
}
