using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Gardalor.Archiving
{
    public interface IArchiveIntervalsProvider
    {
        Task<List<ArchiveDateTimeInterval>> GetArchiveIntervalsAsync(IEnumerable<Guid> channelIds, DateTime fromUtc, DateTime toUtc);
    }
}
