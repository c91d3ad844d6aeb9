using System;

namespace Gardalor
{
    public interface IArchiveEpisodesGuiService
    {
        bool SaveArchiveEpisode(Guid channelId, DateTime time);
    }
}
