using System;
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
            IArchiveEpisodesGuiService archiveEpisodesGuiService)
            : base(gridConfigsProvider, archiveExportService, archiveEpisodesGuiService)
        {
        }

        protected override VideoViewer CreateViewer(GridCellConfig gridCellConfig, IChannelDescription channelDescription)
        {
            var archiveViewer = new ArchiveViewer();
            if (!GridConfigsProvider.IsArchiveForbidden(channelDescription.Id))
            {
                archiveViewer.GoToChannel(channelDescription.Id, gridCellConfig.ArchivePlayParams.PlayTime ?? DateTime.UtcNow);
            }

            archiveViewer.ApplyState(new VideoViewerState { Config = gridCellConfig });
            archiveViewer.ToolTip = channelDescription.Name;
            archiveViewer.ApplySettings(CreateViewerSettings(archiveViewer, gridCellConfig, channelDescription));
            return archiveViewer;
        }
    }
}
