// Stand-in for the client library's archive frames receiver: the archive of a channel whose
// configuration names a file of frames is that file played over and over at the channel's rate
// through the archive intervals of the records the configuration lists (overlapping records merged);
// other channels have no archive frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Gardalor.Archiving;
using Gardalor.RealTimeFrameProviding;

namespace Server
{
    public class ArchiveFramesReader : ArchiveFramesReceiverFabric
    {
        private readonly ServerConfiguration _configuration;

        private readonly ArchiveRecordsReader _archiveRecordsReader;

        private readonly Dictionary<Guid, List<byte[]>> _framesByChannel = new Dictionary<Guid, List<byte[]>>();

        public ArchiveFramesReader(ServerConfiguration configuration, ArchiveRecordsReader archiveRecordsReader)
        {
            _configuration = configuration;
            _archiveRecordsReader = archiveRecordsReader;
        }

        public override IEnumerable<RawFrame> ReadArchiveFrames(Guid channelId, DateTime fromUtcTime, DateTime toUtcTime)
        {
            List<byte[]> images = GetImages(channelId);
            if (images == null || images.Count == 0)
            {
                yield break;
            }

            var frameDuration = TimeSpan.FromSeconds(1.0 / Math.Max(1, _configuration.FramesPerSecond[channelId]));
            var intervals = new ArchiveIntervalsProvider(_archiveRecordsReader).GetArchiveIntervals(new[] { channelId }, DateTime.MinValue, DateTime.MaxValue);
            foreach (ArchiveDateTimeInterval record in intervals.Where(i => i.EndArchiveDateTime >= fromUtcTime && i.StartArchiveDateTime <= toUtcTime))
            {
                var start = record.StartArchiveDateTime > fromUtcTime ? record.StartArchiveDateTime : fromUtcTime;
                var end = record.EndArchiveDateTime < toUtcTime ? record.EndArchiveDateTime : toUtcTime;
                var index = (long)Math.Ceiling((start - record.StartArchiveDateTime).Ticks / (double)frameDuration.Ticks);
                for (var time = record.StartArchiveDateTime + TimeSpan.FromTicks(frameDuration.Ticks * index); time <= end; time += frameDuration, index++)
                {
                    yield return new RawMJPEGFrame(images[(int)(index % images.Count)]) { TimeStamp = time };
                }
            }
        }

        private List<byte[]> GetImages(Guid channelId)
        {
            lock (_framesByChannel)
            {
                if (!_framesByChannel.TryGetValue(channelId, out List<byte[]> images))
                {
                    images = _configuration.FramesFiles.TryGetValue(channelId, out string path) && File.Exists(path)
                        ? FileFramesProvider.SplitJpegImages(File.ReadAllBytes(path))
                        : null;
                    _framesByChannel[channelId] = images;
                }
                return images;
            }
        }
    }
}
