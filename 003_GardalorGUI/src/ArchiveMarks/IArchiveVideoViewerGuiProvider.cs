using System;
using System.Windows;

namespace Gardalor.GUI.ArchiveMarks
{
    internal interface IArchiveVideoViewerGuiProvider
    {
        void ChangeVisibility(Visibility visibility);

        void SwitchChannelOrFindNext(Guid eventId, Guid channelId, DateTime utcTime);
    }
}
