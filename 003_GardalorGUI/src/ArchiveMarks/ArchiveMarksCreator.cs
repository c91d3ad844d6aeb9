using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Archiving;
using Gardalor.Archiving.Sequences;
using Gardalor.Config;
using Gardalor.GUI.Common.ClientConfig;

namespace Gardalor.GUI.ArchiveMarks
{
    /// <summary>
    /// Creates the archive marks view with its view model, the marks finder over the archive events
    /// reader and the archive intervals for its calendar. The tool panel's utilities call it with
    /// the readers they hold.
    /// </summary>
    internal static class ArchiveMarksCreator
    {
        public static ArchiveMarksViewer Create(
            IClientConfigsProvider clientConfigsProvider,
            IArchiveFramesReceiverFabric archiveFramesReceiverFabric,
            IChannelsConfigReader channelsConfigReader,
            IMultiServerConfigReader multiServerConfigReader,
            IChannelNameProvider channelNameProvider,
            IArchiveEventsReader archiveEventsReader,
            IArchiveIntervalsProvider archiveIntervalsProvider,
            ITimeZoneSettingsProvider timeZoneSettingsProvider,
            Action<Guid, DateTime> goToArchive)
        {
            if (channelsConfigReader == null)
            {
                throw new ArgumentNullException(nameof(channelsConfigReader));
            }

            var channelIds = channelsConfigReader.GetAllConfigs().Select(config => config.ChDef.Id);
            var settings = new ArchiveViewerSettings(
                new ArchiveViewerPresentationFabric(archiveFramesReceiverFabric, channelsConfigReader, multiServerConfigReader), archiveIntervalsProvider);
            return Create(channelIds, channelNameProvider, archiveEventsReader, (ArchiveIntervalsProvider)archiveIntervalsProvider, settings, goToArchive);
        }

        private static ArchiveMarksViewer Create(
            IEnumerable<Guid> channelIds,
            IChannelNameProvider channelNameProvider,
            IArchiveEventsReader archiveEventsReader,
            ArchiveIntervalsProvider archiveIntervalsProvider,
            ArchiveViewerSettings archiveViewerSettings,
            Action<Guid, DateTime> goToArchive)
        {
            var finder = new ArchiveMarksFinder(archiveEventsReader, channelIds, channelNameProvider);
            return new ArchiveMarksViewer(channelIds, archiveViewerSettings, (viewerGuiProvider, channelsProvider) =>
            {
                var viewModel = new ArchiveMarksViewerViewModel(finder, viewerGuiProvider, archiveIntervalsProvider, channelsProvider);
                viewModel.GoToArchiveEvent += goToArchive;
                return viewModel;
            });
        }
    }
}
