/*
 * View model for one event mark on a timeline, copying camera, time, alarm flag, description and
 * raw event from a TimelineEventMark. Each instance gets a fresh MarkId, and Equals compares only
 * that id, so two view models built from the same event are never equal.
 */
using System;
using Gardalor.RealTimeFrameProviding;
using GUISDK.Helpers;

namespace Gardalor.GUI.Timeline
{
    internal class TimelineMarkVm : BaseViewModel
    {
        public TimelineMarkVm(TimelineEventMark timelineEventMark)
            : this(timelineEventMark.CameraId, timelineEventMark.StartUtcTime)
        {
            RawEvent = timelineEventMark.RawEvent;
            IsAlarm = timelineEventMark.IsAlarm;
            Description = timelineEventMark.Description;
        }

        protected TimelineMarkVm(Guid cameraId, DateTime eventUtcTime)
        {
            CameraId = cameraId;
            EventUtcTime = eventUtcTime;
            MarkId = Guid.NewGuid();
        }

        public RawEvent RawEvent { get; }
        public bool IsAlarm { get; }
        public string Description { get; }
        public Guid CameraId { get; }
        public Guid MarkId { get; }

        public DateTime EventUtcTime { get; }

        public virtual bool Equals(TimelineMarkVm markVm)
        {
            if (markVm == null)
                return false;

            return MarkId == markVm.MarkId;
        }
    }
}
