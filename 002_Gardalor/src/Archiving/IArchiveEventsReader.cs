using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Gardalor.Archiving
{
    public interface IArchiveEventsReader
    {
        Task<FindUnifiedLogEventsResult> FindUnifiedLogEventsAsync(UnifiedLogEventsSearchParams searchParams);

        Task<FindSpecialEventsResult> FindSpecialEventsAndGroupsAsync(SpecialEventsSearchParams searchParams);

        List<ArchiveEventType> GetEventTypes(bool includeChannelEvents, bool includeSystemEvents);

        List<RawChannelInfo> GetChannels();

        bool FindVideoFrameNearest(Guid channelId, DateTime timeUtc, out int codec, out int width, out int height, out int frameOffsetInChunk,
            out byte[] chunkBody, out DateTime? timestampUtc);
    }
}
