using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Archiving;
using Gardalor.Config;
using Gardalor.GUI.CrossCameraTracking;
using Gardalor.GUI.HelpScreen;
using Gardalor.GUI.Security.DigitalSignature;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.GUI
{
    /// <summary>
    /// Сетка наблюдения: живое видео каналов (и архив в ячейках архивного режима), охрана и тревоги в ячейках.
    /// </summary>
    public class RealtimeGrid : SurveillanceGrid, IMonitoringGrid
    {
        private readonly HashSet<Guid> _guardChannels = new HashSet<Guid>();
        private readonly Dictionary<Guid, AlarmInfo> _alarms = new Dictionary<Guid, AlarmInfo>();

        public RealtimeGrid(
            IGridConfigsProvider gridConfigsProvider,
            IArchiveExportService archiveExportService,
            IArchiveFramesReceiverFabric archiveFramesReceiverFabric,
            IChannelsConfigReader channelsConfigReader,
            IMultiServerConfigReader multiServerConfigReader,
            ICommonConfigReader commonConfigReader,
            ClientConfigsProvider clientConfigsProvider,
            IArchiveEventsReader archiveEventsReader,
            IDigitalSignatureService digitalSignatureService,
            ITimeZoneSettingsProvider timeZoneSettingsProvider,
            IArchiveEpisodesGuiService archiveEpisodesGuiService,
            IArchiveIntervalsProvider archiveIntervalsProvider,
            IUserAuthenticationService userAuthenticationService)
            : base(gridConfigsProvider, archiveExportService, archiveEpisodesGuiService)
        {
        }

        /// <summary>
        /// Каналы живого видео.
        /// </summary>
        public IRtChannelsProvider RtChannelsProvider { get; set; }

        /// <summary>
        /// Параметры просмотрщика живого видео канала.
        /// </summary>
        public Func<IChannelDescription, RealTimeCameraChannel, RtViewerInitParams> RtViewerInitParamsCreator { get; set; }

        protected override VideoViewer CreateViewer(GridCellConfig gridCellConfig, IChannelDescription channelDescription)
        {
            VideoViewer viewer;
            if (gridCellConfig.Mode == GridCellMode.Realtime)
            {
                var rtViewer = new RtViewer();
                if (!GridConfigsProvider.IsRealtimeForbidden(channelDescription.Id))
                {
                    RealTimeCameraChannel channel = RtChannelsProvider?.GetRealTimeCameraChannel(channelDescription.Id);
                    rtViewer.Initialize(RtViewerInitParamsCreator(channelDescription, channel));
                    rtViewer.StartChannel(channel);
                }
                viewer = rtViewer;
            }
            else
            {
                var archiveViewer = new ArchiveViewer();
                if (!GridConfigsProvider.IsArchiveForbidden(channelDescription.Id))
                {
                    archiveViewer.GoToChannel(channelDescription.Id, gridCellConfig.ArchivePlayParams.PlayTime ?? DateTime.UtcNow);
                }
                viewer = archiveViewer;
            }

            viewer.ApplyState(new VideoViewerState { Config = gridCellConfig });
            viewer.ToolTip = channelDescription.Name;
            viewer.ApplySettings(CreateViewerSettings(viewer, gridCellConfig, channelDescription));
            ShowViewerAlarmState(viewer);
            return viewer;
        }

        public void StartCrossCameraTracking(
            Guid channelId,
            DateTime? frameTime,
            int placeToInsert,
            HelpConstructor helpConstructor,
            CrossCameraTrackingInGridController crossCameraTrackingInGridController)
        {
            var startTime = frameTime ?? DateTime.UtcNow;
            var cameraTrackingViewModel = new CrossCameraTrackingCanvasViewModel(crossCameraTrackingInGridController, this);

            var crossCameraView = new CrossCameraTrackingCanvasView(cameraTrackingViewModel, helpConstructor)
                                      {
                                          DataContext = cameraTrackingViewModel
                                      };

            VideoViewer viewer = ViewersGrid.FindVideoViewer(placeToInsert) ??
                                 throw new GardalorException("The viewer in this position is not found");
            viewer.SetAdditionalLayer(crossCameraView);
            cameraTrackingViewModel.StartSearch(placeToInsert, channelId, startTime);
        }

        public bool ProcessAlarmInfoForGuardian(AlarmInfo alarmInfo, ref bool shouldAddToLostAlarmLog)
        {
            List<VideoViewer> viewers = GetChannelViewers(alarmInfo.ChannelId);
            if (viewers.Count == 0)
            {
                shouldAddToLostAlarmLog = true;
                return false;
            }

            _alarms[alarmInfo.ChannelId] = alarmInfo;
            viewers.ForEach(ShowViewerAlarmState);
            return true;
        }

        public bool ProcessAlarmInfoForInterceptor(AlarmInfo alarmInfo)
        {
            bool shouldAddToLostAlarmLog = false;
            return ProcessAlarmInfoForGuardian(alarmInfo, ref shouldAddToLostAlarmLog);
        }

        public void ShowGuardIndicator(Guid channelId, bool isGuard)
        {
            if (isGuard)
            {
                _guardChannels.Add(channelId);
            }
            else
            {
                _guardChannels.Remove(channelId);
            }

            GetChannelViewers(channelId).ForEach(ShowViewerAlarmState);
        }

        public void AcceptAlarmInfoForGuardian(AlarmInfo alarmInfo)
        {
            if (!_alarms.Remove(alarmInfo.ChannelId))
            {
                return;
            }

            GetChannelViewers(alarmInfo.ChannelId).ForEach(ShowViewerAlarmState);
        }

        public bool IsViewerInAlarmMode(Guid channelId)
        {
            return _alarms.ContainsKey(channelId);
        }

        /// <summary>
        /// Вьюеры канала в сетке и вьюер, развернутый на весь экран.
        /// </summary>
        private List<VideoViewer> GetChannelViewers(Guid channelId)
        {
            return ViewersGrid.GetViewers().Concat(new[] { _fullScreenViewer }).Where(v => v != null && v.ChannelId == channelId).ToList();
        }

        private void ShowViewerAlarmState(VideoViewer viewer)
        {
            viewer.ShowAlarmState(_alarms.ContainsKey(viewer.ChannelId), _guardChannels.Contains(viewer.ChannelId));
        }
    }
}
