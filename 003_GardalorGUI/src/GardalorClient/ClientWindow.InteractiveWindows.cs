using System;
using System.Linq;
using System.Windows;
using Gardalor.Archiving;
using Gardalor.ClientServer.ClientLib;
using Gardalor.GUI.CrossCameraTracking;
using Gardalor.GUI.HelpScreen;

namespace Gardalor.GUI.GardalorClient
{
    /// <summary>
    /// Окна, которые открывают по ходу работы другие части клиента: главное окно показывает их у себя.
    /// </summary>
    public partial class ClientWindow
    {
        public IClientLibServicesFabric ClientLibServicesFabric { get; set; }

        public void ShowInteractiveSearchResult(FramePartWithReqId frame)
        {
            _gridsController?.ShowInteractiveSearchResult(frame.Link.ChannelId, frame.Link.timestmp, new Rect());
        }

        public void OpenChannelInFullScreen(Guid channelId, DateTime timeStamp)
        {
            _gridsController?.OpenChannelInFullScreen(channelId, timeStamp);
        }

        public void OpenUnifiedLog(UnifiedLogSearchParams filters = null)
        {
            _toolPanelController?.OpenUnifiedLog(filters);
        }

        public void OpenUntrustedSslCertificatesWindow()
        {
            _toolPanelController?.OpenSettings();
        }

        public void OpenDoorphoneLog()
        {
            _toolPanelController?.OpenDoorphoneLog();
        }

        public void OpenSettings()
        {
            _toolPanelController?.OpenSettings();
        }

        public void OpenUnifiedSearch()
        {
            _toolPanelController?.OpenUnifiedSearch();
        }

        public void ShowEpisodeServiceErrorNotification()
        {
            _toolPanelController?.RaiseEpisodeServiceErrorInfo();
        }

        public void StartCrossCameraTracking(CrossCameraStartData sample)
        {
            OpenCrossCameraTracking(new GroupTrackingStepProcessor(_crossCameraTrackingService, sample.StartPattern),
                new TrajectoryBuilder(_clientConfigsProvider.CommonConfig));
        }

        public void OpenCrossCameraTracking(GroupTrackingStepProcessor groupTrackingStepProcessor, TrajectoryBuilder trajBuilder)
        {
            _toolPanel.Close();
            var commonConfig = _clientConfigsProvider.CommonConfig;
            AttachLPanelContent(new CrossCameraTrackingPanel(_crossCameraTrackingService, groupTrackingStepProcessor, trajBuilder, _analyseSystemFabric,
                new ChannelNameProvider(ChannelsConfig), _channelsConfigReader, _multiServerConfigReader, new HelpConstructor(), _lPanel,
                _frameDecodingService, _archiveFramesReceiverFabric, ClientLibServicesFabric, _archiveEventsReader, commonConfig, RootSecObject,
                isPlansAvaliable: commonConfig.Plans.Any()));
        }

        private CrossCameraTrackingInGridController CreateCrossCameraTrackingInGridController()
        {
            var controller = new CrossCameraTrackingInGridController(_crossCameraTrackingService);
            controller.CrossCameraTrackingStarted += StartCrossCameraTracking;
            return controller;
        }
    }
}
