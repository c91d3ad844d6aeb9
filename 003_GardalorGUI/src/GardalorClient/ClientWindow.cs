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
using Gardalor.Gis.Primitives.Serializable;
using Gardalor.GUI.Security.DigitalSignature;
using GUISDK;
using GUISDK.GuiEngine;
using GUISDK.Helpers;
using GUISDK.SidePanel;
using Localization;
using Macroscop;

namespace Gardalor.GUI.GardalorClient
{
    public class ClientWindow : IClientWindowContent, AuthorizationChecker, IToolPanelExternalData, IDisposable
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
        private readonly ToolPanelButtonFactory _toolPanelButtonFactory;
        private IClientWindowHost _clientWindowHost;
        private ToolPanel _toolPanel;
        private LPanel _lPanel;
        private FullScreenController _fullScreenController;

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
            ArchiveFramesReceiverFabric archiveFramesReceiverFabric)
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
            DecodedVideoProvider = new DecodedVideoProvider();
            CloudUserConnectionInformationProvider = new CloudUserConnectionInformationProvider(userAuthenticationService);
            _toolPanelButtonFactory = new ToolPanelButtonFactory(this, timeZoneSettingsProvider, channelsConfigReader,
                multiServerConfigReader, digitalSignatureService, certificateGuiService, userInteractiveService, windowPresenter, archiveFramesReceiverFabric);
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

        public bool DoorphoneAvaliable => false;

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

        public List<Guid> GetAllowedChannels()
        {
            return _clientConfigsProvider.GetAllowedRealtimeChannels();
        }

        public List<Guid> GetSelectedChannels()
        {
            return new List<Guid>();
        }

        public void SelectChannels(List<Guid> channels)
        {
        }

        public void FocuseChannel(Guid channel)
        {
            ChannelFocused?.Invoke(channel);
        }

        public void PutChannel(Guid channel)
        {
        }

        public void RemoveChannel(Guid channel)
        {
        }

        public void RaiseOnSelectedChannelsChanged()
        {
        }

        public void SetChannelsInOptimalView(List<Guid> channels)
        {
        }

        #endregion

        public void ClientRun()
        {
            _toolPanel = new ToolPanel();
            var fullScreenContainer = new ContentControl();
            _fullScreenController = new FullScreenController(fullScreenContainer, true);
            _lPanel = new LPanel(_fullScreenController);

            var centralArea = new Grid();
            centralArea.Children.Add(new Grid());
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

            _toolPanel.SmallLogo.LogoExternalData = this;
            _toolPanel.BigLogo.LogoExternalData = this;
            var channelsSelectorButton = _toolPanelButtonFactory.CreateChannelsSelectorButton();
            channelsSelectorButton.Cancelling += () => _toolPanel.Close();
            var settingsButton = _toolPanelButtonFactory.CreateSettingsPanelButton();
            settingsButton.VideowallConfiguratorOpened += LaunchConfigurator;
            var exitButton = _toolPanelButtonFactory.CreateExitPanelButton();
            exitButton.IsButtonVisible = ExitAvaliable;
            _toolPanel.Initialize(new ISidePanelButton[] { channelsSelectorButton, settingsButton, exitButton });

            _clientWindowHost?.ActivateWindow();
        }

        public void SetClientWindowHost(IClientWindowHost clientWindow)
        {
            _clientWindowHost = clientWindow;
        }

        public void OnHostLocationChanged(Rect windowBounds, WindowState windowState)
        {
        }

        public void OnHostSizeChanged(Size windowSize, Point windowLocation, WindowState windowState)
        {
            _toolPanel?.UpdateMenuItemsAvailability();
        }

        public void OnHostStateChanged(Rect windowBounds, WindowState windowState)
        {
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
        }

        public void StopSessionTimers()
        {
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
            _lPanel?.Dispose();
            _fullScreenController?.Dispose();
            Content.Content = null;
        }
    }
}
