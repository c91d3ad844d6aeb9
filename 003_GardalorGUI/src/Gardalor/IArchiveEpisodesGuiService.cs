using System;
using System.Collections.Generic;
using Gardalor.GUI.ArchiveEpisodes;

namespace Gardalor
{
    public interface IArchiveEpisodesGuiService
    {
        bool SaveArchiveEpisode(Guid channelId, DateTime time);

        List<ArchiveEpisode> GetArchiveEpisodes();
    }
}
