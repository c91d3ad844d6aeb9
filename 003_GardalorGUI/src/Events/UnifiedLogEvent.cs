using System;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.Events
{
    /// <summary>
    /// Событие журнала событий канала с идентификатором его типа.
    /// </summary>
    [Serializable]
    [GardalorSerializable]
    public class UnifiedLogEvent : RawEvent
    {
        public Guid EventType { get; set; }
    }
}
