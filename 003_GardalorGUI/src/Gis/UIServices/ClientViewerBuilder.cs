using System;
using Gardalor.Archiving;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.GUI.Gis.UIServices.Interfaces;
using Gardalor.GUI.Grids;
using Gardalor.GUI.Security.DigitalSignature;
using GUISDK;

namespace Gardalor.GUI.Gis.UIServices
{
    /// <summary>
    /// Просмотрщики живого видео и архива камеры карты; канал, запрещенный пользователю, не показывается.
    /// </summary>
    public sealed class ClientViewerBuilder : IViewerBuilder
    {
        private readonly IGridConfigsProvider _gridConfigsProvider;

        public ClientViewerBuilder(IGridConfigsProvider gridConfigsProvider, IArchiveFramesReceiverFabric archiveFramesReceiverFabric,
            IChannelsConfigReader channelsConfigReader, IMultiServerConfigReader multiServerConfigReader,
            IDigitalSignatureService digitalSignatureService, ITimeZoneSettingsProvider timeZoneSettingsProvider,
            IArchiveIntervalsProvider archiveIntervalsProvider)
        {
            _gridConfigsProvider = gridConfigsProvider ?? throw new ArgumentNullException(nameof(gridConfigsProvider));
        }

        public RtViewer BuildRealTime(SecChannel secChannel)
        {
            if (secChannel == null || _gridConfigsProvider.IsRealtimeForbidden(secChannel.Id))
                return null;

            var viewer = new RtViewer { ToolTip = secChannel.Name };
            viewer.Initialize(ServiceLocator.GetInstance().GetService<GridsProvider>().CreateRtViewerInitParams(
                secChannel, ClientManager.GetClientRealTimeCameraChannel(secChannel.Id)));
            return viewer;
        }

        public ArchiveViewer BuildArchive(SecChannel secChannel)
        {
            if (secChannel == null || _gridConfigsProvider.IsArchiveForbidden(secChannel.Id))
                return null;

            return new ArchiveViewer { ToolTip = secChannel.Name };
        }
    }
}
