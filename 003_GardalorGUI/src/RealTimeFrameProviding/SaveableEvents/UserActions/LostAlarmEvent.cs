using System;

namespace Gardalor.RealTimeFrameProviding.SaveableEvents.UserActions
{
    [Serializable]
    [GardalorSerializable]
    public class LostAlarmEvent : RawEvent
    {
        public LostAlarmEvent(Guid alarmEventTypeId, string iconId)
        {
            AlarmEventTypeId = alarmEventTypeId;
            IconId = iconId;
            EventTime = DateTime.UtcNow;
        }

        public Guid AlarmEventTypeId { get; }

        public string IconId { get; }
    }
}
