using System;
using System.Collections.Generic;
using Gardalor.Archiving;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.IpDevices.Registration;
using Gardalor.Scenario;
using Gardalor.GUI.Security.DigitalSignature;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.GUI.Grids
{
    /// <summary>
    /// Создает сетку текущего режима и держит ее; события сетки передает дальше.
    /// </summary>
    internal class GridsProvider : IGridStateProvider, IDisposable
    {
        private readonly IGridConfigsProvider _gridConfigsProvider;
        private readonly IArchiveExportService _archiveExportService;
        private readonly IArchiveFramesReceiverFabric _archiveFramesReceiverFabric;
        private readonly IChannelsConfigReader _channelsConfigReader;
        private readonly IMultiServerConfigReader _multiServerConfigReader;
        private readonly ICommonConfigReader _commonConfigReader;
        private readonly ClientConfigsProvider _clientConfigsProvider;
        private readonly IArchiveEventsReader _archiveEventsReader;
        private readonly IDigitalSignatureService _digitalSignatureService;
        private readonly ITimeZoneSettingsProvider _timeZoneSettingsProvider;
        private readonly IArchiveEpisodesGuiService _archiveEpisodesGuiService;
        private readonly IArchiveIntervalsProvider _archiveIntervalsProvider;
        private readonly IUserAuthenticationService _userAuthenticationService;
        private readonly IRtChannelsProvider _rtChannelsProvider;
        private readonly AlarmGridParameters _alarmGridParameters;
        private readonly ICameraStreamSettingsProvider _cameraStreamSettingsProvider;
        private readonly ICameraStreamsInfoService _cameraStreamsInfoService = new DefaultCameraStreamsInfoService();

        private IChannelsGrid _grid;
        private GridTypes _gridType = GridTypes.Grid1X1;

        public event Action<int> GridViewerSelected;
        public event Action GridViewerUnselected;
        public event VideoPlacementEventHandler ViewerAttached;
        public event VideoPlacementEventHandler ViewerDetached;
        public event EventHandler<PopupViewerShownEventArgs> PopupViewerShown;

        public IGridConfigsProvider GridConfigsProvider => _gridConfigsProvider;

        public GridsProvider(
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
            IUserAuthenticationService userAuthenticationService,
            IRtChannelsProvider rtChannelsProvider,
            AlarmGridParameters alarmGridParameters)
        {
            _gridConfigsProvider = gridConfigsProvider;
            _archiveExportService = archiveExportService;
            _archiveFramesReceiverFabric = archiveFramesReceiverFabric;
            _channelsConfigReader = channelsConfigReader;
            _multiServerConfigReader = multiServerConfigReader;
            _commonConfigReader = commonConfigReader;
            _clientConfigsProvider = clientConfigsProvider;
            _archiveEventsReader = archiveEventsReader;
            _digitalSignatureService = digitalSignatureService;
            _timeZoneSettingsProvider = timeZoneSettingsProvider;
            _archiveEpisodesGuiService = archiveEpisodesGuiService;
            _archiveIntervalsProvider = archiveIntervalsProvider;
            _userAuthenticationService = userAuthenticationService;
            _rtChannelsProvider = rtChannelsProvider;
            _alarmGridParameters = alarmGridParameters;
            _cameraStreamSettingsProvider = new CameraStreamSettingsProvider(channelsConfigReader);
        }

        public GridModes CurrentGridMode { get; set; } = GridModes.Surveillance;

        public IFullScreenController FullScreenController { get; set; }

        public IGridContextMenuCreator GridContextMenuCreator { get; set; }

        public IArchiveDigitalSignatureProvider ArchiveDigitalSignatureProvider { get; set; }

        public GridsController GridsController { get; set; }

        public IAnalyseSystemFabric AnalyseSystemFabric { get; set; }

        public IDisabledFeaturesInfo DisabledFeaturesInfo { get; set; }

        public IPluginClientToolSet PluginClientToolSet { get; set; }

        public IFrameDecodingService FrameDecodingService { get; set; }

        public bool IsChannelsGridInitialized => _grid != null;

        public GridTypes GridType
        {
            get { return _grid?.GridType ?? _gridType; }
            set
            {
                _gridType = value;
                if (_grid != null)
                {
                    _grid.GridType = value;
                }
            }
        }

        /// <summary>
        /// Создает сетку для текущего режима вместо сетки прежнего режима.
        /// </summary>
        public IChannelsGrid CreateGrid(GridModes oldGridMode)
        {
            IChannelsGrid oldGrid = _grid;
            _grid = null;
            if (oldGrid != null)
            {
                Unsubscribe(oldGrid as ISurveillanceGrid);
                oldGrid.Dispose();
                if (oldGrid is ArchiveGrid)
                {
                    GridsController.TimelinePanelPresenter.Hide();
                    GridsController.ArchiveManipulatorPresenter.Hide();
                }
            }

            SurveillanceGrid grid;
            switch (CurrentGridMode)
            {
                case GridModes.Surveillance:
                case GridModes.ViewSwitcher:
                    grid = new RealtimeGrid(_gridConfigsProvider, _archiveExportService, _archiveFramesReceiverFabric, _channelsConfigReader,
                        _multiServerConfigReader, _commonConfigReader, _clientConfigsProvider, _archiveEventsReader, _digitalSignatureService,
                        _timeZoneSettingsProvider, _archiveEpisodesGuiService, _archiveIntervalsProvider, _userAuthenticationService)
                    {
                        RtChannelsProvider = _rtChannelsProvider,
                        RtViewerInitParamsCreator = CreateRtViewerInitParams
                    };
                    break;
                case GridModes.RemoteClientMain:
                case GridModes.RemoteClientFull:
                    grid = new RemoteClientGrid(_gridConfigsProvider, _archiveExportService, _archiveFramesReceiverFabric, _channelsConfigReader,
                        _multiServerConfigReader, _commonConfigReader, _clientConfigsProvider, _archiveEventsReader, _digitalSignatureService,
                        _timeZoneSettingsProvider, _archiveEpisodesGuiService, _archiveIntervalsProvider, _userAuthenticationService)
                    {
                        RtChannelsProvider = _rtChannelsProvider,
                        RtViewerInitParamsCreator = CreateRtViewerInitParams
                    };
                    break;
                case GridModes.Archive:
                    grid = new ArchiveGrid(_gridConfigsProvider, _archiveExportService, _archiveIntervalsProvider,
                        new ArchiveViewerPresentationFabric(_archiveFramesReceiverFabric, _channelsConfigReader, _multiServerConfigReader),
                        new VideoFrameExtractor(), _commonConfigReader, _archiveEventsReader, _digitalSignatureService, ArchiveDigitalSignatureProvider,
                        PluginClientToolSet, _timeZoneSettingsProvider, _archiveEpisodesGuiService, _userAuthenticationService)
                    {
                        TimelinePanelPresenter = GridsController.TimelinePanelPresenter,
                        ArchiveManipulatorPresenter = GridsController.ArchiveManipulatorPresenter
                    };
                    break;
                case GridModes.Alarm:
                    grid = new AlarmGrid(_gridConfigsProvider, _archiveExportService, _archiveEpisodesGuiService, _alarmGridParameters)
                    {
                        RtChannelsProvider = _rtChannelsProvider,
                        RtViewerInitParamsCreator = CreateRtViewerInitParams
                    };
                    break;
                case GridModes.ArchiveFragments:
                    grid = new ArchiveFragmentsModeGrid(_gridConfigsProvider, _archiveExportService, _archiveEpisodesGuiService,
                        new ArchiveViewerPresentationFabric(_archiveFramesReceiverFabric, _channelsConfigReader, _multiServerConfigReader),
                        _archiveIntervalsProvider);
                    break;
                default:
                    throw new NotSupportedException($"No grid is built for the {CurrentGridMode} mode (left: {oldGridMode}).");
            }

            grid.FullScreenController = FullScreenController;
            grid.SetGridContextMenuCreator(GridContextMenuCreator ?? CreateGridContextMenuCreator(grid));
            if (CurrentGridMode != GridModes.Alarm)
            {
                grid.GridType = _gridType;
            }
            Subscribe(grid);
            _grid = grid;
            return grid;
        }

        /// <summary>
        /// Параметры просмотрщика живого видео канала в сетке: службы показа и декодирования окна, звук, PTZ и сценарии пользователя.
        /// </summary>
        internal RtViewerInitParams CreateRtViewerInitParams(IChannelDescription channelDescription, RealTimeCameraChannel channel)
        {
            return new RtViewerInitParams(_timeZoneSettingsProvider)
            {
                ChannelId = channelDescription.Id,
                ChannelName = channelDescription.Name,
                RealTimeCameraChannel = channel,
                IsSoundReceivingEnabled = _gridConfigsProvider.IsSoundReceivingEnabled(channelDescription.Id),
                IsPtzEnabled = (channelDescription as SecChannel)?.DeviceSupportsCapability(DevType_Capabilities.SupportsPtz) == true,
                GlobalRenderService = GUISDK.ServiceLocator.GetInstance().GetService<IGlobalRenderService>(),
                FrameDecodingService = FrameDecodingService,
                CameraStreamSettingsProvider = _cameraStreamSettingsProvider,
                CameraStreamsInfoService = _cameraStreamsInfoService,
                UserScenarios = _userAuthenticationService.CurrentUser?.UserScenarios ?? new List<UserScenario>()
            };
        }

        private IGridContextMenuCreator CreateGridContextMenuCreator(SurveillanceGrid grid)
        {
            if (grid is ArchiveGrid archiveGrid)
            {
                return new ArchiveGridContextMenuCreator(archiveGrid, _gridConfigsProvider, GridsController, AnalyseSystemFabric,
                    _userAuthenticationService, DisabledFeaturesInfo, null, GridsController);
            }

            if (grid is RemoteClientGrid remoteClientGrid)
            {
                return new RemoteClientGridContextMenuCreator(remoteClientGrid, _gridConfigsProvider, GridsController,
                    _userAuthenticationService.CurrentUser?.Name, DisabledFeaturesInfo, null);
            }

            return new GridContextMenuCreator(grid, _gridConfigsProvider, GridsController, _userAuthenticationService.CurrentUser?.Name,
                DisabledFeaturesInfo, null);
        }

        public DateTime PlayUtcTime => TryGetArchiveGrid()?.PlayTimeUtc ?? DateTime.UtcNow;

        public bool IsCellSmallEnoughForPopup(int cellIndex)
        {
            return GetSurveillanceGrid()?.IsCellSmallEnoughForPopup(cellIndex) ?? false;
        }

        public ISurveillanceGrid GetSurveillanceGrid()
        {
            return _grid as ISurveillanceGrid;
        }

        public IAlarmGrid GetAlarmGrid()
        {
            return TryGetAlarmGrid();
        }

        public ISurveillanceGridEx TryGetSurveillanceGrid()
        {
            return _grid as ISurveillanceGridEx;
        }

        public IMonitoringGrid TryGetMonitoringGrid()
        {
            return _grid as IMonitoringGrid;
        }

        public IAlarmGrid TryGetAlarmGrid()
        {
            return _grid as IAlarmGrid;
        }

        public IArchiveGrid TryGetArchiveGrid()
        {
            return _grid as IArchiveGrid;
        }

        private void Subscribe(ISurveillanceGrid grid)
        {
            grid.ViewerSelected += OnViewerSelected;
            grid.ViewerUnselected += OnViewerUnselected;
            grid.ViewerAttached += OnViewerAttached;
            grid.ViewerDetached += OnViewerDetached;
            grid.PopupViewerShown += OnPopupViewerShown;
        }

        private void Unsubscribe(ISurveillanceGrid grid)
        {
            if (grid == null)
            {
                return;
            }

            grid.ViewerSelected -= OnViewerSelected;
            grid.ViewerUnselected -= OnViewerUnselected;
            grid.ViewerAttached -= OnViewerAttached;
            grid.ViewerDetached -= OnViewerDetached;
            grid.PopupViewerShown -= OnPopupViewerShown;
        }

        private void OnViewerSelected(int placeIndex) => GridViewerSelected?.Invoke(placeIndex);

        private void OnViewerUnselected(int placeIndex) => GridViewerUnselected?.Invoke();

        private void OnViewerAttached(ViewerPlacementEventArgs e) => ViewerAttached?.Invoke(e);

        private void OnViewerDetached(ViewerPlacementEventArgs e) => ViewerDetached?.Invoke(e);

        private void OnPopupViewerShown(object sender, PopupViewerShownEventArgs e) => PopupViewerShown?.Invoke(sender, e);

        public void Dispose()
        {
            if (_grid == null)
            {
                return;
            }

            Unsubscribe(_grid as ISurveillanceGrid);
            _grid.Dispose();
            _grid = null;
        }
    }
}
