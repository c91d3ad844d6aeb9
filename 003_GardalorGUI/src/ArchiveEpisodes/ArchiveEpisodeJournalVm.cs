using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Gardalor.GUI.ReusableControls;
using GUISDK.Helpers;
using Localization;

namespace Gardalor.GUI.ArchiveEpisodes
{
    internal sealed class ArchiveEpisodeJournalVm : BaseViewModel
    {
        private readonly IArchiveViewerVmFactory _archiveViewerVmFactory;
        private readonly IArchiveEpisodesGuiService _archiveEpisodesGuiService;

        public ArchiveEpisodeJournalVm(IArchiveViewerVmFactory archiveViewerVmFactory, IArchiveEpisodesGuiService archiveEpisodesGuiService)
        {
            _archiveViewerVmFactory = archiveViewerVmFactory;
            _archiveEpisodesGuiService = archiveEpisodesGuiService;
            Episodes = new ObservableCollection<ArchiveEpisode>(archiveEpisodesGuiService?.GetArchiveEpisodes() ?? new List<ArchiveEpisode>());
        }

        public ObservableCollection<ArchiveEpisode> Episodes { get; }

        public ArchiveEpisode SelectedEpisode
        {
            get { return NotifyPropertyGet(() => SelectedEpisode); }
            set
            {
                NotifyPropertySet(() => SelectedEpisode, value);
                if (value == null)
                    return;

                if (Viewer == null && _archiveViewerVmFactory != null)
                    Viewer = _archiveViewerVmFactory.Create();
                Viewer?.SetCamera(value);
            }
        }

        public IArchiveViewerWrapperVm Viewer
        {
            get { return NotifyPropertyGet(() => Viewer); }
            private set { NotifyPropertySet(() => Viewer, value); }
        }

        public string ErrorText
        {
            get { return NotifyPropertyGet(() => ErrorText); }
            private set { NotifyPropertySet(() => ErrorText, value); }
        }

        public void ShowEpisodeServiceError()
        {
            ErrorText = Strings.GUI.ArchiveEpisodes.ServiceError;
        }
    }
}
