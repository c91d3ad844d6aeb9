using System;
using System.Collections.Generic;
using Gardalor.GUI.ArchiveEpisodes;

namespace Gardalor.Archiving
{
    /// <summary>
    /// Служба архива сервера: хранит эпизоды архива.
    /// </summary>
    public interface IArchiveEpisodesService
    {
        bool SaveArchiveEpisode(Guid channelId, DateTime timeUtc);

        List<ArchiveEpisode> GetArchiveEpisodes();
    }
}
