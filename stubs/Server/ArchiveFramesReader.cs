// Stand-in for the client library's archive frames receiver: the archive of a channel whose
// configuration names a file of frames is that file played over and over at the channel's rate
// through each archive record the configuration lists; other channels have no archive frames.
using System;
using System.Collections.Generic;
using System.IO;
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
            foreach (SequenceArchiveDays record in _archiveRecordsReader.GetRecords(new[] { channelId }, fromUtcTime, toUtcTime))
            {
                var start = record.StartDateTime > fromUtcTime ? record.StartDateTime : fromUtcTime;
                var end = record.EndDateTime < toUtcTime ? record.EndDateTime : toUtcTime;
                var index = (long)Math.Ceiling((start - record.StartDateTime).Ticks / (double)frameDuration.Ticks);
                for (var time = record.StartDateTime + TimeSpan.FromTicks(frameDuration.Ticks * index); time <= end; time += frameDuration, index++)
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
