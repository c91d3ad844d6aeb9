using System;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.GUI
{
    public class AlarmInfo
    {
        public AlarmInfo(Guid channelId, CoreEvent coreEvent, string alarmType, bool generateUnifiedLogEvents)
        {
            ChannelId = channelId;
            CoreEvent = coreEvent;
            AlarmType = alarmType;
            GenerateUnifiedLogEvents = generateUnifiedLogEvents;
            AlarmCreationTime = DateTime.UtcNow;
        }

        public Guid ChannelId { get; }

        public CoreEvent CoreEvent { get; }

        public string AlarmType { get; }

        public bool GenerateUnifiedLogEvents { get; }

        public DateTime AlarmCreationTime { get; }
    }
}
