/*
 * Timeline item for a motion-detector fragment: the fragment's channel id becomes the camera id,
 * and its UTC start and end times are copied once in the constructor.
 */
using System;
using Gardalor.ClientServer.RawProcessors.MotionFragments;

namespace Gardalor.GUI
{
    internal class TimelineMotionDetectorSegment : ITimelineItemModel
    {
        public TimelineMotionDetectorSegment(MotionFragment motionFragment)
        {
            StartUtcTime = motionFragment.StartTimeUtc;
            EndUtcTime = motionFragment.EndTimeUtc;
            CameraId = motionFragment.ChannelId;
        }

        public Guid CameraId { get; }

        public DateTime StartUtcTime { get; }

        public DateTime EndUtcTime { get; }
    }
}
