using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using GUISDK;

namespace Gardalor.GUI.ArchiveMarks
{
    /// <summary>
    /// The archive marks view: the found marks beside an archive viewer showing the selected one.
    /// </summary>
    internal partial class ArchiveMarksViewer : UserControl, ICloseableContent, IChannelsProvider, IDisposable
    {
        private readonly IEnumerable<Guid> _channelIds;
        private readonly ArchiveMarksViewerViewModel _viewModel;

        /// <param name="channelIds">The channels whose marks are shown, and whose archive the calendar marks.</param>
        public ArchiveMarksViewer(IEnumerable<Guid> channelIds, ArchiveViewerSettings archiveViewerSettings,
            Func<IArchiveVideoViewerGuiProvider, IChannelsProvider, ArchiveMarksViewerViewModel> createViewModel)
        {
            InitializeComponent();
            _channelIds = channelIds;
            ArchiveViewer.ApplySettings(archiveViewerSettings);
            _viewModel = createViewModel(new ArchiveVideoViewerGuiProvider(ArchiveViewer), this);
            _viewModel.GoToArchiveEvent += (channelId, time) => Closed?.Invoke();
            DataContext = _viewModel;
            _viewModel.FindArchiveMarks();
        }

        public event Action Closed;

        public event Action ChannelsConfigChanged;

        public List<Guid> GetAllowedChannels()
        {
            return _channelIds.ToList();
        }

        public List<Guid> GetSelectedChannels()
        {
            return _channelIds.ToList();
        }

        public bool TryClose()
        {
            return true;
        }

        public void Dispose()
        {
            Closed = null;
            ChannelsConfigChanged = null;
            ArchiveViewer.StopArchiveIfNeeded();
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _viewModel.SelectionChangedCommand.Execute(null);
        }
    }
}
