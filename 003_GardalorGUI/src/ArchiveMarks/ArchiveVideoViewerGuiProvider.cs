using System;
using System.Windows;

namespace Gardalor.GUI.ArchiveMarks
{
    /// <summary>
    /// Shows a mark in the archive viewer embedded in the marks view.
    /// </summary>
    internal class ArchiveVideoViewerGuiProvider : IArchiveVideoViewerGuiProvider
    {
        private readonly ArchiveViewer _archiveViewer;

        public ArchiveVideoViewerGuiProvider(ArchiveViewer archiveViewer)
        {
            _archiveViewer = archiveViewer ?? throw new ArgumentNullException(nameof(archiveViewer));
        }

        public void ChangeVisibility(Visibility visibility)
        {
            _archiveViewer.Visibility = visibility;
        }

        public void SwitchChannelOrFindNext(Guid eventId, Guid channelId, DateTime utcTime)
        {
            _archiveViewer.GoToChannel(channelId, utcTime);
        }
    }
}
