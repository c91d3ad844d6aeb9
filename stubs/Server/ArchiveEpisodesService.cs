// Stand-in for the server's archive service: it keeps the archive episodes that clients save while it runs.
// An episode saved at a time spans the channel's archive from half a minute before to half a minute after it
// (cut to the archive interval that holds the time); where the channel has no archive at that time the save is refused.
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Archiving;
using Gardalor.Archiving.Sequences;
using Gardalor.GUI.ArchiveEpisodes;

namespace Server
{
    public class ArchiveEpisodesService : IArchiveEpisodesService
    {
        private static readonly TimeSpan EpisodeHalfLength = TimeSpan.FromSeconds(30);

        private readonly ArchiveIntervalsProvider _archiveIntervalsProvider;

        private readonly List<ArchiveEpisode> _episodes = new List<ArchiveEpisode>();

        public ArchiveEpisodesService(IArchiveRecordsReader archiveRecordsReader)
        {
            _archiveIntervalsProvider = new ArchiveIntervalsProvider(archiveRecordsReader);
        }

        public bool SaveArchiveEpisode(Guid channelId, DateTime timeUtc)
        {
            ArchiveDateTimeInterval interval = _archiveIntervalsProvider
                .GetArchiveIntervals(new[] { channelId }, timeUtc - EpisodeHalfLength, timeUtc + EpisodeHalfLength)
                .FirstOrDefault(i => i.StartArchiveDateTime <= timeUtc && i.EndArchiveDateTime >= timeUtc);
            if (interval == null)
            {
                return false;
            }

            lock (_episodes)
            {
                _episodes.Add(new ArchiveEpisode { CameraId = channelId, StartTimeUtc = interval.StartArchiveDateTime, EndTimeUtc = interval.EndArchiveDateTime });
            }

            return true;
        }

        public List<ArchiveEpisode> GetArchiveEpisodes()
        {
            lock (_episodes)
            {
                return _episodes.ToList();
            }
        }
    }
}
