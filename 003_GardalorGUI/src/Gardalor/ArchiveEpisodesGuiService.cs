using System;
using System.Collections.Generic;
using Gardalor.Archiving;
using Gardalor.GUI;
using Gardalor.GUI.ArchiveEpisodes;

namespace Gardalor
{
    /// <summary>
    /// Сохраняет эпизоды архива в службе архива сервера и сообщает пользователю, если сервер эпизод не сохранил.
    /// </summary>
    public class ArchiveEpisodesGuiService : IArchiveEpisodesGuiService
    {
        private readonly IArchiveEpisodesService _archiveEpisodesService;
        private readonly IInteractiveWindowsProvider _interactiveWindowsProvider;

        public ArchiveEpisodesGuiService(IArchiveEpisodesService archiveEpisodesService, IInteractiveWindowsProvider interactiveWindowsProvider)
        {
            _archiveEpisodesService = archiveEpisodesService ?? throw new ArgumentNullException(nameof(archiveEpisodesService));
            _interactiveWindowsProvider = interactiveWindowsProvider;
        }

        public bool SaveArchiveEpisode(Guid channelId, DateTime time)
        {
            if (_archiveEpisodesService.SaveArchiveEpisode(channelId, time))
            {
                return true;
            }

            _interactiveWindowsProvider?.ShowEpisodeServiceErrorNotification();
            return false;
        }

        public List<ArchiveEpisode> GetArchiveEpisodes()
        {
            return _archiveEpisodesService.GetArchiveEpisodes();
        }
    }
}
