using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Gardalor.Archiving.Sequences;

namespace Gardalor.Archiving
{
    public class ArchiveIntervalsProvider : IArchiveIntervalsProvider
    {
        private readonly IArchiveRecordsReader _recordsReader;

        public ArchiveIntervalsProvider(IArchiveRecordsReader recordsReader)
        {
            _recordsReader = recordsReader ?? throw new ArgumentNullException(nameof(recordsReader));
        }

        public Task<List<ArchiveDateTimeInterval>> GetArchiveIntervalsAsync(IEnumerable<Guid> channelIds, DateTime fromUtc, DateTime toUtc)
        {
            var channels = channelIds.ToList();
            return Task.Run(() => GetArchiveIntervals(channels, fromUtc, toUtc));
        }

        public List<ArchiveDateTimeInterval> GetArchiveIntervals(IEnumerable<Guid> channelIds, DateTime fromUtc, DateTime toUtc)
        {
            var result = new List<ArchiveDateTimeInterval>();
            var records = _recordsReader.GetRecords(channelIds, fromUtc, toUtc)
                .Where(r => r.EndDateTime >= fromUtc && r.StartDateTime <= toUtc);

            foreach (var channelRecords in records.GroupBy(r => r.ChannelId))
            {
                var sorted = channelRecords.OrderBy(r => r).ToList();
                var start = sorted[0].StartDateTime;
                var end = sorted[0].EndDateTime;
                foreach (var record in sorted.Skip(1))
                {
                    if (record.StartDateTime <= end)
                    {
                        if (record.EndDateTime > end)
                        {
                            end = record.EndDateTime;
                        }

                        continue;
                    }

                    result.Add(Clip(channelRecords.Key, start, end, fromUtc, toUtc));
                    start = record.StartDateTime;
                    end = record.EndDateTime;
                }

                result.Add(Clip(channelRecords.Key, start, end, fromUtc, toUtc));
            }

            return result;
        }

        private static ArchiveDateTimeInterval Clip(Guid channelId, DateTime start, DateTime end, DateTime fromUtc, DateTime toUtc)
        {
            return new ArchiveDateTimeInterval(channelId, start < fromUtc ? fromUtc : start, end > toUtc ? toUtc : end);
        }
    }
}
