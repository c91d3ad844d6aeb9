using System;
using Gardalor.Archiving;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.GUI
{
    public class TimelineEventMark : ITimelineItemModel
    {
        public TimelineEventMark(IArchiveEvent archiveEvent, ICommonConfigReader commonConfigReader)
            : this(archiveEvent.ChannelId, archiveEvent.RawEvent, archiveEvent.IsAlarm, commonConfigReader)
        {
        }

        public TimelineEventMark(CoreEvent coreEvent, ICommonConfigReader commonConfigReader)
            : this(coreEvent.ChannelId, coreEvent.RawEvent, coreEvent.Category == EventCategories.AlarmingState, commonConfigReader,
                coreEvent.RawEvent?.EventTime ?? coreEvent.Time)
        {
        }

        private TimelineEventMark(Guid cameraId, RawEvent rawEvent, bool isAlarm, ICommonConfigReader commonConfigReader, DateTime? utcTime = null)
        {
            CameraId = cameraId;
            RawEvent = rawEvent;
            IsAlarm = isAlarm;
            StartUtcTime = utcTime ?? rawEvent?.EventTime ?? DateTime.MinValue;
            EndUtcTime = StartUtcTime;
            var config = commonConfigReader != null && commonConfigReader.ConfigExists ? commonConfigReader.GetCommonConfig() : null;
            var channel = config?.ChannelsConfig?.GetChannel(cameraId);
            Description = channel?.Name ?? string.Empty;
        }

        public Guid CameraId { get; }

        public DateTime StartUtcTime { get; }

        public DateTime EndUtcTime { get; }

        public RawEvent RawEvent { get; }

        public bool IsAlarm { get; }

        public string Description { get; }
    }
}
