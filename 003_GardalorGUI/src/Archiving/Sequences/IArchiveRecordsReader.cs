using System;
using System.Collections.Generic;

namespace Gardalor.Archiving.Sequences
{
    public interface IArchiveRecordsReader
    {
        Guid ServerId { get; }

        List<SequenceArchiveDays> GetRecords(IEnumerable<Guid> channelIds, DateTime fromUtc, DateTime toUtc);
    }
}
