/*
 * Timeline item built from an archive episode, copying its camera id and UTC start and end times
 * once at construction; these values cannot change afterwards.
 */
using System;
using Gardalor.GUI.ArchiveEpisodes;

namespace Gardalor.GUI
{
    public class TimelineArchiveEpisodeSegment : ITimelineItemModel
    {
        public TimelineArchiveEpisodeSegment(ArchiveEpisode archiveEpisode)
        {
            CameraId = archiveEpisode.CameraId;
            StartUtcTime = archiveEpisode.StartTimeUtc;
            EndUtcTime = archiveEpisode.EndTimeUtc;
        }

        public Guid CameraId { get; }

        public DateTime StartUtcTime { get; }

        public DateTime EndUtcTime { get; }
    }
}
