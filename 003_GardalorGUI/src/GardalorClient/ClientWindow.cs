using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Gardalor.Archiving;
using Gardalor.Archiving.Sequences;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.Data.ProductTypeServices;
using Gardalor.GUI.CrossCameraTracking;
using Gardalor.GUI.Grids;
using Gardalor.GUI.Common.ClientConfig;
using Gardalor.GUI.HelpScreen;
using Gardalor.GUI.InputControllers;
using Gardalor.GUI.IssueNotification;
using Gardalor.GUI.LocalViews;
using Gardalor.GUI.Messenger;
using Gardalor.Gis.Primitives.Serializable;
using Gardalor.InputControllers;
using Gardalor.IpDevices.Registration;
using Gardalor.RealTimeFrameProviding;
using Gardalor.GUI.Security.DigitalSignature;
using Gardalor.GUI.SelfDiagnostics;
using Gardalor.GUI.SelfDiagnostics.Notifiers;
using Gardalor.GUI.Timeline;
using Gardalor.SelfDiagnostics.Issues;
using Gardalor.GUI.Videowall;
using GUISDK;
using GUISDK.GuiEngine;
using GUISDK.Helpers;
using GUISDK.SidePanel;
using GUISDK.Themes;
using Localization;
using Macroscop;

namespace Gardalor.GUI.GardalorClient
{
    public partial class ClientWindow : IClientWindowContent, AuthorizationChecker, IToolPanelExternalData, ICloudUrlHolder, IDisposable, IInteractiveWindowsProvider, IGuiScreensInteractionController
    {
        private const string ConfiguratorFileName = "Configurator.exe";

        private readonly ClientConfigsProvider _clientConfigsProvider;
        private readonly GuardController _guardController;
        private readonly IClientTerminator _clientTerminator;
        private readonly MultiMonitorsController _multiMonitorsController;
        private readonly UserAuthenticationService _userAuthenticationService;
        private readonly IUserInteractiveService _userInteractiveService;
        private readonly IFrameDecodingService _frameDecodingService;
        private readonly IArchiveRecordsReader _archiveRecordsReader;
        private readonly IArchiveIntervalsProvider _archiveIntervalsProvider;
        private readonly ICertificateGuiService _certificateGuiService;
        private readonly IDisabledFeaturesInfo _disabledFeaturesInfo;
        private readonly ICrossCameraTrackingService _crossCameraTrackingService;
        private readonly IArchiveDigitalSignatureProvider _archiveDigitalSignatureProvider;
        private readonly TimeZoneSettingsProvider _timeZoneSettingsProvider;
        private readonly IChannelsConfigReader _channelsConfigReader;
        private readonly IMultiServerConfigReader _multiServerConfigReader;
        private readonly IDigitalSignatureService _digitalSignatureService;
        private readonly IWindowPresenter _windowPresenter;
        private readonly ArchiveFramesReceiverFabric _archiveFramesReceiverFabric;
        private readonly ICommonConfigReader _commonConfigReader;
        private readonly IRtChannelsProvider _rtChannelsProvider;
        private readonly IArchiveEventsReader _archiveEventsReader;
        private readonly IAnalyseSystemFabric _analyseSystemFabric;
        private readonly IViewerTitleParameters _viewerTitleParameters;
        private readonly IProductTypeServicesProvider _productTypeServicesProvider;
        private readonly string _clientConfigsPath;
        private readonly ContentControl _gridArea = new ContentControl();
        private GridsController _gridsController;
        private GridsProvider _gridsProvider;
        private AutoSwitcherViewsController _autoSwitcherViewsController;
        private ArchiveExportService _archiveExportService;
        private ClientToolPanelController _toolPanelController;
        private IClientWindowHost _clientWindowHost;
        private ToolPanel _toolPanel;
        private LPanel _lPanel;
        private FullScreenController _fullScreenController;
        private readonly MissedAlarmController _missedAlarmController = new MissedAlarmController { IsMissedAlarmNotificationEnabled = true };
        private readonly List<ClientErrorIssueNotifier> _issueNotifiers = new List<ClientErrorIssueNotifier>();
        private IssueRaiser _issueRaiser = new IssueRaiser();
        private IRtChannelsController _rtChannelsController;
        private IRealTimeCameraChannelListener _realTimeCameraChannelListener;
        private NotificationBellVm _notificationBellVm;
        private GridsControllerEventsListener _gridsControllerEventsListener;
        private readonly List<IInputController> _inputControllers = new List<IInputController>();

        public ClientWindow(
            ClientConfigsProvider clientConfigsProvider,
            GuardController guardController,
            IClientTerminator clientTerminator,
            MultiMonitorsController multiMonitorsController,
            UserAuthenticationService userAuthenticationService,
            IUserInteractiveService userInteractiveService,
            IFrameDecodingService frameDecodingService,
            IArchiveRecordsReader archiveRecordsReader,
            TimeZoneSettingsProvider timeZoneSettingsProvider,
            IChannelsConfigReader channelsConfigReader,
            IMultiServerConfigReader multiServerConfigReader,
            IDigitalSignatureService digitalSignatureService,
            ICertificateGuiService certificateGuiService,
            IWindowPresenter windowPresenter,
            ArchiveFramesReceiverFabric archiveFramesReceiverFabric,
            ICommonConfigReader commonConfigReader,
            IRtChannelsProvider rtChannelsProvider,
            IArchiveEventsReader archiveEventsReader,
            IAnalyseSystemFabric analyseSystemFabric,
            IViewerTitleParameters viewerTitleParameters,
            IProductTypeServicesProvider productTypeServicesProvider,
            string clientConfigsPath,
            IDisabledFeaturesInfo disabledFeaturesInfo,
            ICrossCameraTrackingService crossCameraTrackingService,
            IArchiveDigitalSignatureProvider archiveDigitalSignatureProvider)
        {
            _clientConfigsProvider = clientConfigsProvider ?? throw new ArgumentNullException(nameof(clientConfigsProvider));
            _guardController = guardController ?? throw new ArgumentNullException(nameof(guardController));
            _clientTerminator = clientTerminator ?? throw new ArgumentNullException(nameof(clientTerminator));
            _multiMonitorsController = multiMonitorsController ?? throw new ArgumentNullException(nameof(multiMonitorsController));
            _userAuthenticationService = userAuthenticationService ?? throw new ArgumentNullException(nameof(userAuthenticationService));
            _userInteractiveService = userInteractiveService ?? throw new ArgumentNullException(nameof(userInteractiveService));
            _frameDecodingService = frameDecodingService ?? throw new ArgumentNullException(nameof(frameDecodingService));
            _archiveRecordsReader = archiveRecordsReader ?? throw new ArgumentNullException(nameof(archiveRecordsReader));
            _archiveIntervalsProvider = new ArchiveIntervalsProvider(archiveRecordsReader);
            _timeZoneSettingsProvider = timeZoneSettingsProvider;
            _channelsConfigReader = channelsConfigReader;
            _multiServerConfigReader = multiServerConfigReader;
            _digitalSignatureService = digitalSignatureService;
            _windowPresenter = windowPresenter;
            _archiveFramesReceiverFabric = archiveFramesReceiverFabric;
            _commonConfigReader = commonConfigReader;
            _rtChannelsProvider = rtChannelsProvider;
            _archiveEventsReader = archiveEventsReader;
            _analyseSystemFabric = analyseSystemFabric;
            _viewerTitleParameters = viewerTitleParameters;
            _productTypeServicesProvider = productTypeServicesProvider;
            _clientConfigsPath = clientConfigsPath;
            DecodedVideoProvider = new DecodedVideoProvider();
            CloudUserConnectionInformationProvider = new CloudUserConnectionInformationProvider(userAuthenticationService);
            _certificateGuiService = certificateGuiService;
            _disabledFeaturesInfo = disabledFeaturesInfo;
            _crossCameraTrackingService = crossCameraTrackingService;
            _archiveDigitalSignatureProvider = archiveDigitalSignatureProvider;
        }

        public event Action ChannelsConfigChanged;

        public event Action<Guid> ChannelFocused;

        public ContentControl Content { get; } = new ContentControl();

        #region IToolPanelExternalData

        public ChannelsConfig ChannelsConfig => _clientConfigsProvider.ChannelsConfig;

        public ISecObjectDescription RootSecObject => ChannelsConfig.RootSecObject;

        public GisConfig GisConfig => _clientConfigsProvider.CommonConfig.GisConfig;

        public Guid SelectedChannel => GetSelectedChannels().FirstOrDefault();

        public ArchiveServiceSettings ArchiveServiceSettings => _clientConfigsProvider.CommonConfig.ArchiveServiceSettings;

        public GuardController GuardController => _guardController;

        public IFrameDecodingService FrameDecodingService => _frameDecodingService;

        public IArchiveIntervalsProvider ArchiveIntervalsProvider => _archiveIntervalsProvider;

        public IArchiveRecordsReader SequencesArchiveDaysProvider => _archiveRecordsReader;

        public IArchiveEpisodesGuiService ArchiveEpisodesGuiService { get; private set; }

        public IArchiveEpisodesService ArchiveEpisodesService { get; set; }

        public IPluginClientToolSet PluginClientToolSet { get; set; }

        public MessengerClient MessengerClient { get; set; }

        public IEnumerable<IInputControllerService> InputControllerServices { get; set; }

        public DecodedVideoProvider DecodedVideoProvider { get; }

        public CloudUserConnectionInformationProvider CloudUserConnectionInformationProvider { get; }

        public User CurrentUser => _userAuthenticationService.CurrentUser;

        public ConnectionCredentials CurrentCredentials
        {
            get
            {
                var connectionData = _userAuthenticationService.GetCurrentConnectionData();
                var user = connectionData.User;
                return new ConnectionCredentials(connectionData.ServerIp, connectionData.ServerPort, connectionData.GetLoginName(),
                    user?.Name, connectionData.PassHash, user?.UserType ?? default(UserType), _userAuthenticationService.AuthenticationMode);
            }
        }

        public bool ExitAvaliable => _multiMonitorsController.IsRunOnMainMonitor;

        public bool ReloginAvaliable => _multiMonitorsController.IsRunOnMainMonitor;

        public string ReloginToolTip => Strings.GUI.MainWindow.ChangeUserButtonHint;

        public bool CanConfigure => File.Exists(ConfiguratorPath);

        public bool CanConfigureWorkplace => _clientConfigsProvider.ConfigureWorkplaceAvailable;

        public bool CanChangePassword => CurrentUser != null && !CurrentUser.IsUnionUser &&
                                         _userAuthenticationService.AuthenticationMode == AuthenticationMode.LocalServer;

        public bool CanAccessArchiveMarks => CurrentUser?.Group != null && CurrentUser.Group.CanAccessArchiveMarks;

        public bool CanAccessArchiveEpisodes => CurrentUser?.Group != null && CurrentUser.Group.CanAccessArchiveEpisodes;

        public bool DoorphoneAvaliable => ChannelsConfig.SecChannels.Any(channel => channel.DeviceSupportsCapability(DevType_Capabilities.Doorphone));

        public bool DoorphoneShouldNotifyMissedCalls => DoorphoneAvaliable;

        private static string ConfiguratorPath => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfiguratorFileName);

        public MotionObjectsSearchConfig GetInteractiveSearchConfig()
        {
            return _clientConfigsProvider.ClientSessionController.InteractiveSearchConfigProvider.GetInteractiveSearchConfig();
        }

        public User GetUserByName(string name)
        {
            return _clientConfigsProvider.CommonConfig?.Users.FirstOrDefault(u => string.Equals(u.Name, name, StringComparison.Ordinal));
        }

        public void ReloginByUser()
        {
            _clientTerminator.Relogin();
        }

        public void ReloadByUser()
        {
            _clientTerminator.Reload();
        }

        public void ExitByUser()
        {
            _clientTerminator.ExitByUser();
        }

        public void ChangeUserPassword()
        {
            var viewModel = new ChangeUserPasswordVm();
            var window = new Window
            {
                Title = Strings.Configurator.PermissionsEditor.ChangePassword.ChangePassHeader,
                Content = new ChangeUserPasswordView { DataContext = viewModel },
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                Owner = AncestorHelper.FindActiveWindow(),
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            viewModel.OnClosed += window.Close;
            viewModel.OnSuccess += window.Close;
            window.ShowDialog();
        }

        public void LaunchConfigurator()
        {
            if (!CanConfigure)
                return;
            Process.Start(ConfiguratorPath);
        }

        public void ShowAboutWindow()
        {
            var version = typeof(ClientWindow).Assembly.GetName().Version;
            _userInteractiveService.ShowInfo(string.Format("{0} {1}", Strings.Configurator.ConfigStorage.ClientName, version));
        }

        public string GetCloudServerUrl()
        {
            var connectionData = _userAuthenticationService.GetCurrentConnectionData();
            return new UriBuilder(Uri.UriSchemeHttp, connectionData.ServerIp, connectionData.ServerPort).Uri.ToString();
        }

        public List<Guid> GetAllowedChannels()
        {
            return _clientConfigsProvider.GetAllowedRealtimeChannels();
        }

        public List<Guid> GetSelectedChannels()
        {
            return _gridsController?.GetChannels() ?? new List<Guid>();
        }

        public void SelectChannels(List<Guid> channels)
        {
            _gridsController?.SetChannels(channels);
        }

        public void FocuseChannel(Guid channel)
        {
            _gridsController?.TrySelectViewerByChannelId(channel);
            ChannelFocused?.Invoke(channel);
        }

        public void PutChannel(Guid channel)
        {
            _gridsController?.TryPlaceChannel(channel);
        }

        public void RemoveChannel(Guid channel)
        {
            var placeIndex = _gridsController?.FindChannelPlaceIndex(channel) ?? -1;
            if (placeIndex >= 0)
                _gridsController.RemoveViewer(placeIndex);
        }

        public void RaiseOnSelectedChannelsChanged()
        {
            _gridsController?.RaiseOnSelectedChannelsChanged();
        }

        public void SetChannelsInOptimalView(List<Guid> channels)
        {
            _gridsController?.SetChannelsInOptimalView(channels);
        }

        #endregion

        public void ClientRun()
        {
            _toolPanel = new ToolPanel();
            var fullScreenContainer = new ContentControl();
            _fullScreenController = new FullScreenController(fullScreenContainer, true);
            _lPanel = new LPanel(_fullScreenController);

            var centralArea = new Grid();
            centralArea.Children.Add(_gridArea);
            var timelinePanelContainer = new StackPanel();
            var archiveManipulatorContainer = new Grid { HorizontalAlignment = HorizontalAlignment.Right };
            archiveManipulatorContainer.Children.Add(new Border { Opacity = StyleDictionary.ComponentOpacity, Background = StyleDictionary.AlmostBlackBrushClient });
            centralArea.Children.Add(new StackPanel
            {
                VerticalAlignment = VerticalAlignment.Bottom,
                Children = { timelinePanelContainer, archiveManipulatorContainer }
            });
            if (_lPanel.NullableCentralContent is UIElement centralContainer)
                centralArea.Children.Add(centralContainer);
            centralArea.Children.Add(fullScreenContainer);

            var layout = new DockPanel();
            DockPanel.SetDock(_toolPanel, Dock.Left);
            layout.Children.Add(_toolPanel);
            if (_lPanel.LeftPanel is UIElement leftPanel)
            {
                DockPanel.SetDock(leftPanel, Dock.Left);
                layout.Children.Add(leftPanel);
            }
            if (_lPanel.BottomPanel is UIElement bottomPanel)
            {
                DockPanel.SetDock(bottomPanel, Dock.Bottom);
                layout.Children.Add(bottomPanel);
            }
            layout.Children.Add(centralArea);
            Content.Content = layout;

            InitializeGrids(timelinePanelContainer, archiveManipulatorContainer);
            ConnectInputControllers();
            _multiMonitorsController.MonitorEventReceived += OnMonitorEventReceived;

            var toolPanelButtonFactory = new ToolPanelButtonFactory(this, _timeZoneSettingsProvider, _channelsConfigReader, _multiServerConfigReader,
                _digitalSignatureService, _certificateGuiService, _userInteractiveService, _windowPresenter, _archiveFramesReceiverFabric,
                _gridsController, _gridsProvider, _commonConfigReader, _rtChannelsProvider, _archiveEventsReader, _archiveExportService,
                _analyseSystemFabric, (FrameDecodingService)_frameDecodingService);
            _toolPanelController = new ClientToolPanelController(_gridsController, _toolPanel, this, _multiMonitorsController, _clientWindowHost,
                toolPanelButtonFactory, _gridsController, _disabledFeaturesInfo,
                new ToolPanelUserPermission(_userAuthenticationService, _commonConfigReader), this);
            _toolPanelController.VideowallConfiguratorOpened += LaunchConfigurator;
            _toolPanelController.VideowallControllerOpened += OpenVideowallController;
            _toolPanelController.LocalViewEditorButtonSelected += OpenViewsEditor;
            _toolPanelController.InitializeToolPanel();
            MessengerClient?.Attach(_toolPanelController);
            _toolPanelController.CorrectToolPanelComponentsExternalData();
            _toolPanelController.AttachPlansToMainWindow();
            _gridsProvider.GridViewerSelected += SelectCameraOnPlans;
            _gridsProvider.GridViewerUnselected += _toolPanelController.UnSelectCamerasOnPlans;
            InitializeNotificationBell(centralArea);

            _clientWindowHost?.ActivateWindow();
        }

        private void OnMonitorEventReceived(object sender, EventArg<InterprocessEventBase> e)
        {
            var thisMonitor = MultiMonitorsController.CurrentClientCreatedOnMonitor;
            switch (e.Value)
            {
                case InterClientEventQuit _:
                    _clientTerminator.Terminate();
                    break;
                case InterClientEventStart _:
                    _clientWindowHost?.ActivateWindow();
                    break;
                case InterClientEventSelectMonitor select when select.ActiveMonitorNum == thisMonitor:
                    _multiMonitorsController.IsInputControllerActiveOnCurrentMonitor = true;
                    _clientWindowHost?.ActivateWindow();
                    if (select.SelectType == ViewerSelectType.SelectFirst)
                        _gridsController.SelectFirstViewer();
                    else
                        _gridsController.SelectLastViewer();
                    break;
                case InterClientEventOpenChannelInObservedMonitor open when open.MonitorNumber == thisMonitor:
                    _gridsController.TryPlaceOverviewCell(open.CellConfig);
                    break;
                case GuardChannelAddedNotify added:
                    _guardController.AddGuardChannel(added.ChannelId);
                    break;
                case GuardChannelRemovedNotify removed:
                    _guardController.RemoveGuardChannel(removed.ChannelId);
                    break;
            }
        }

        private void InitializeGrids(Panel timelinePanelContainer, Panel archiveManipulatorContainer)
        {
            _gridsController = new GridsController(_guardController, _multiMonitorsController, new VideoFrameExtractor(), new HelpConstructor(),
                _fullScreenController, _archiveFramesReceiverFabric, _analyseSystemFabric, _viewerTitleParameters, _archiveEventsReader,
                _productTypeServicesProvider, _clientConfigsPath, _userAuthenticationService)
            {
                TimelinePanelPresenter = new PanelPresenter<TimelinePanel>(timelinePanelContainer),
                ArchiveManipulatorPresenter = new PanelPresenter<ArchiveManipulatorView>(archiveManipulatorContainer)
            };
            _gridsController.GridPlaced += grid => _gridArea.Content = grid;
            _gridsController.GridPlaced += SubscribeInteractiveSearch;
            _gridsController.ViewConfigChanged += RaiseChannelsConfigChanged;
            _gridsController.GridModeChanged += ShowArchiveFragmentsModePanel;

            _archiveExportService = new ArchiveExportService(_archiveIntervalsProvider, _channelsConfigReader, _multiServerConfigReader,
                _digitalSignatureService, _userInteractiveService, _timeZoneSettingsProvider, _archiveFramesReceiverFabric, _frameDecodingService, _windowPresenter);
            ArchiveEpisodesGuiService = new ArchiveEpisodesGuiService(ArchiveEpisodesService, this);
            _gridsProvider = new GridsProvider(_gridsController.GridConfigsProvider, _archiveExportService, _archiveFramesReceiverFabric,
                _channelsConfigReader, _multiServerConfigReader, _commonConfigReader, _clientConfigsProvider, _archiveEventsReader,
                _digitalSignatureService, _timeZoneSettingsProvider, ArchiveEpisodesGuiService, _archiveIntervalsProvider, _userAuthenticationService,
                _rtChannelsProvider, new AlarmGridParameters { GridTypesController = _gridsController })
            {
                FullScreenController = _fullScreenController,
                ArchiveDigitalSignatureProvider = _archiveDigitalSignatureProvider,
                GridsController = _gridsController,
                AnalyseSystemFabric = _analyseSystemFabric,
                PluginClientToolSet = PluginClientToolSet,
                DisabledFeaturesInfo = _disabledFeaturesInfo,
                FrameDecodingService = _frameDecodingService
            };
            ServiceLocator.GetInstance().RegisterService(_gridsProvider);
            _toolPanel.GetChildControlFromBottom<ViewsSelector>().LocalViewsInteractor = _gridsController;
            _toolPanel.GetChildControlFromBottom<GridTypeSelector>().GridTypesController = _gridsController;
            _gridsController.Initialize(_guardController.GuardChannels, _missedAlarmController, _multiMonitorsController,
                CreateCrossCameraTrackingInGridController(), _commonConfigReader, _rtChannelsProvider,
                _autoSwitcherViewsController = new AutoSwitcherViewsController(_gridsController, _gridsController), null, _gridsProvider);
        }

        private async void ConnectInputControllers()
        {
            if (InputControllerServices == null)
                return;
            foreach (IInputController controller in await InputControllersSearcher.FindUniqueInputControllersAsync(InputControllerServices,
                         _multiMonitorsController.IsRunOnMainMonitor))
            {
                controller.ActionsActivated += _gridsController.OnInputControllerActions;
                _inputControllers.Add(controller);
            }
        }

        public void SetIssueSources(IssueRaiser issueRaiser, IRtChannelsController rtChannelsController, IRealTimeCameraChannelListener realTimeCameraChannelListener)
        {
            _issueRaiser = issueRaiser;
            _rtChannelsController = rtChannelsController;
            _realTimeCameraChannelListener = realTimeCameraChannelListener;
        }

        private void InitializeNotificationBell(Grid centralArea)
        {
            _notificationBellVm = new NotificationBellVm(new IssueCodeToNotificationDescriptionConverter(), new NotificationHidingController());
            _notificationBellVm.NotificationOpened += OpenNotification;
            _notificationBellVm.Listen(_issueRaiser);
            if (_realTimeCameraChannelListener != null && ((IClientConfigsProvider)_clientConfigsProvider).ShowSelfDiagnosticsNotifications)
            {
                _issueNotifiers.Add(new ClientLostConnectionIssueNotifier(_channelsConfigReader, _rtChannelsProvider, _rtChannelsController,
                    _realTimeCameraChannelListener, new TimeComparer()));
                _issueNotifiers.Add(new ClientUnauthorizedErrorIssueNotifier(_channelsConfigReader, _rtChannelsProvider, _rtChannelsController,
                    _realTimeCameraChannelListener, new TimeComparer()));
                _issueNotifiers.Add(new ClientProxyIssueNotifier(_channelsConfigReader, _rtChannelsProvider, _rtChannelsController,
                    _realTimeCameraChannelListener, _clientConfigsProvider));
                _issueNotifiers.ForEach(_notificationBellVm.Listen);
            }
            _toolPanelController.DoorphoneCallMissed += () => _issueRaiser.RaiseIssue(new ClientIssue(IssueCode.MissedDoorphoneCall));
            _missedAlarmController.OnMissedAlarmReceived += () => _issueRaiser.RaiseIssue(new ClientIssue(IssueCode.MissedAlarmsInLastSession));

            centralArea.Children.Add(new NotificationBell { DataContext = _notificationBellVm });
            _gridsControllerEventsListener = new GridsControllerEventsListener(_gridsController, _gridsProvider,
                new NotificationBellLocationController(_notificationBellVm, _gridsProvider, centralArea));
            _gridsControllerEventsListener.SubscribeToGridsControllerEvents();
        }

        private void SelectCameraOnPlans(int placeIndex)
        {
            _toolPanelController.UnSelectCamerasOnPlans();
            if (_gridsController.TryGetChannelId(placeIndex, out Guid channelId))
                _toolPanelController.SelectCamerasOnPlans(channelId);
        }

        private void OpenNotification(NotificationItemVm item)
        {
            if (item is MissedDoorphoneCallNotificationItemVm)
                _toolPanelController.OpenDoorphoneLog();
            else if (item is MissedAlarmNotificationItemVm)
                _toolPanelController.OpenUnifiedLog(new UnifiedLogSearchParams());
            else
                _userInteractiveService.ShowInfo(item.Description.FullText);
        }

        private void SubscribeInteractiveSearch(IChannelsGrid grid)
        {
            if (grid is ISurveillanceGridEx surveillanceGrid)
            {
                surveillanceGrid.InteractiveSearchPatternSelected -= OnInteractiveSearchPatternSelected;
                surveillanceGrid.InteractiveSearchPatternSelected += OnInteractiveSearchPatternSelected;
            }
        }

        private void OnInteractiveSearchPatternSelected(int placeIndex, Guid channelId)
        {
            _toolPanelController?.OpenUnifiedSearch();
        }

        private void OpenViewsEditor()
        {
            _toolPanel.Close();
            var channelsBuilder = new CheckableChannelTreeBuilder();
            var viewsEditorVm = new ViewsEditorMainControlVm(this, channelsBuilder, _gridsController);
            var viewsEditor = new ViewsEditorLeftPanel { DataContext = viewsEditorVm };
            channelsBuilder.BuildChannelsTree(viewsEditor.ChannelsTree, RootSecObject, GetAllowedChannels(), false);
            viewsEditor.Views.ItemsSource = _gridsController.CurrentViewsController.ViewVms;
            viewsEditor.Views.SelectionChanged += (sender, args) =>
            {
                if (viewsEditor.Views.SelectedItem is AutoSwitchableViewVm switchableViewVm)
                {
                    viewsEditor.DataContext = new AutoSwitcherEditorVm(_gridsController) { CurrentViewVm = switchableViewVm };
                    return;
                }
                viewsEditorVm.CurrentViewVm = viewsEditor.Views.SelectedItem as LocalViewVm;
                viewsEditor.DataContext = viewsEditorVm;
            };
            viewsEditorVm.CurrentViewVm = _gridsController.CurrentLocalViewVm;
            AttachLPanelContent(new LPanelContent(Strings.GUI.ToolPanel.ClientViewsEditor, viewsEditor, viewsEditorVm.Dispose));
        }

        private void AttachLPanelContent(ILPanelContent content)
        {
            if (_lPanel.IsContentAttached)
                _lPanel.DetachContent();
            _lPanel.AttachContent(content);
        }

        private void ShowArchiveFragmentsModePanel()
        {
            var isFragmentsPanelAttached = _lPanel.GetCurrentContentOrNull()?.LeftControl is ArchiveFragmentsModeLeftPanel;
            if (_gridsController.CurrentGridMode == GridModes.ArchiveFragments && !isFragmentsPanelAttached)
            {
                AttachLPanelContent(new LPanelContent(Strings.GUI.FragmentsMode.FragmentsModeTitle,
                    new ArchiveFragmentsModeLeftPanel { DataContext = _gridArea.Content }));
            }
            else if (_gridsController.CurrentGridMode != GridModes.ArchiveFragments && isFragmentsPanelAttached)
            {
                _lPanel.DetachContent();
            }
        }

        private void RaiseChannelsConfigChanged()
        {
            ChannelsConfigChanged?.Invoke();
        }

        public void SetClientWindowHost(IClientWindowHost clientWindow)
        {
            _clientWindowHost = clientWindow;
        }

        public void OnHostLocationChanged(Rect windowBounds, WindowState windowState)
        {
            if (windowState == WindowState.Normal)
                _clientConfigsProvider.SessionSaveWindowBounds(windowBounds);
        }

        public void OnHostSizeChanged(Size windowSize, Point windowLocation, WindowState windowState)
        {
            _toolPanel?.UpdateMenuItemsAvailability();
        }

        public void OnHostStateChanged(Rect windowBounds, WindowState windowState)
        {
            _clientConfigsProvider.SessionSaveWindowMaximizedState(windowState);
        }

        public void OnHostPreviewKeyDown(KeyEventArgs keyEventArgs)
        {
        }

        public void OnHostPreviewKeyUp(KeyEventArgs keyEventArgs)
        {
        }

        public void OnHostLostKeyboardFocus(KeyboardFocusChangedEventArgs keyboardFocusChangedEventArgs)
        {
        }

        public void CancelUserAlarm()
        {
            (_gridsController?.Guardian as Guardian)?.AcceptAlarms();
        }

        public void StopSessionTimers()
        {
            _autoSwitcherViewsController?.Dispose();
            _guardController.StopGuardTimer();
        }

        public void Dispose()
        {
            ChannelsConfigChanged = null;
            ChannelFocused = null;
            if (_toolPanel != null)
            {
                foreach (var button in _toolPanel.SidePanel.Buttons)
                    button.Dispose();
            }
            _inputControllers.ForEach(controller => controller.ActionsActivated -= _gridsController.OnInputControllerActions);
            _multiMonitorsController.MonitorEventReceived -= OnMonitorEventReceived;
            _gridsControllerEventsListener?.UnsubscribeFromGridsControllerEvents();
            _notificationBellVm?.Dispose();
            _issueNotifiers.ForEach(notifier => notifier.Dispose());
            _toolPanelController?.Dispose();
            MessengerClient?.Dispose();
            _gridsController?.Dispose();
            _gridsProvider?.Dispose();
            _lPanel?.Dispose();
            _fullScreenController?.Dispose();
            Content.Content = null;
        }
    }
}
