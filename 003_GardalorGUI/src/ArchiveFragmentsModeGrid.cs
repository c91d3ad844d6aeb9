using System;
using System.Linq;
using Gardalor.Archiving;
using Gardalor.Config;

namespace Gardalor.GUI
{
    /// <summary>
    /// Сетка режима фрагментов архива: архив выбранного канала в одной ячейке.
    /// </summary>
    public class ArchiveFragmentsModeGrid : SurveillanceGrid, IArchiveFragmentsModeGrid
    {
        public ArchiveFragmentsModeGrid(
            IGridConfigsProvider gridConfigsProvider,
            IArchiveExportService archiveExportService,
            IArchiveEpisodesGuiService archiveEpisodesGuiService,
            IArchiveProviderCreator archiveProviderCreator,
            IArchiveIntervalsProvider archiveIntervalsProvider)
            : base(gridConfigsProvider, archiveExportService, archiveEpisodesGuiService)
        {
            _archiveProviderCreator = archiveProviderCreator;
            _archiveIntervalsProvider = archiveIntervalsProvider;
        }

        private readonly IArchiveProviderCreator _archiveProviderCreator;

        private readonly IArchiveIntervalsProvider _archiveIntervalsProvider;

        private DateTime _periodStartUtc = DateTime.UtcNow.AddDays(-1);

        private DateTime _periodEndUtc = DateTime.UtcNow;

        /// <summary>
        /// Начало периода, фрагменты архива которого показывает сетка (выбирается в левой панели режима).
        /// </summary>
        public DateTime PeriodStartUtc
        {
            get => _periodStartUtc;
            set
            {
                _periodStartUtc = value;
                ShowFirstFragmentOfPeriod();
            }
        }

        public DateTime PeriodEndUtc
        {
            get => _periodEndUtc;
            set
            {
                _periodEndUtc = value;
                ShowFirstFragmentOfPeriod();
            }
        }

        protected override VideoViewer CreateViewer(GridCellConfig gridCellConfig, IChannelDescription channelDescription)
        {
            var archiveViewer = new ArchiveViewer();
            archiveViewer.ApplyState(new VideoViewerState { Config = gridCellConfig });
            archiveViewer.ToolTip = channelDescription.Name;
            VideoViewerSettings menuSettings = CreateViewerSettings(archiveViewer, gridCellConfig, channelDescription);
            archiveViewer.ApplySettings(new ArchiveViewerSettings(_archiveProviderCreator, _archiveIntervalsProvider)
            {
                MenuActions = menuSettings.MenuActions,
                UseContextMenu = menuSettings.UseContextMenu
            });
            if (!GridConfigsProvider.IsArchiveForbidden(channelDescription.Id))
            {
                archiveViewer.GoToChannel(channelDescription.Id, gridCellConfig.ArchivePlayParams.PlayTime ?? DateTime.UtcNow);
            }

            return archiveViewer;
        }

        private async void ShowFirstFragmentOfPeriod()
        {
            if (!(ViewersGrid.FindVideoViewer(0) is ArchiveViewer viewer) || viewer.ChannelId == Guid.Empty)
            {
                return;
            }

            try
            {
                var fragments = await _archiveIntervalsProvider.GetArchiveIntervalsAsync(new[] { viewer.ChannelId }, PeriodStartUtc, PeriodEndUtc);
                viewer.GoToChannel(viewer.ChannelId, fragments.FirstOrDefault()?.StartArchiveDateTime ?? PeriodStartUtc);
            }
            catch (Exception exception)
            {
                exception.LogHandledException("Error occured while loading archive intervals of the fragments mode period");
            }
        }
    }
}
