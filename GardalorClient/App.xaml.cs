using System;
using System.IO;
using System.Windows;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.CloudIntegration.Common;
using Gardalor.Config;
using Gardalor.GUI;
using Gardalor.GUI.Authentication;
using Gardalor.GUI.Authentication.Cloud;
using Gardalor.GUI.AutoUpdate;
using Gardalor.GUI.Common.ClientConfig;
using Gardalor.GUI.GardalorClient;
using Gardalor.GUI.Messenger;
using Gardalor.GUI.Security;
using Gardalor.GUI.Security.DigitalSignature;
using Gardalor.GUI.Themes;
using Gardalor.Network;
using Gardalor.SelfDiagnostics.Issues;
using Gardalor.Services;
using Gardalor.Support;
using GUISDK;
using GUISDK.GuiEngine;
using Localization;
using Server;

namespace GardalorClient
{
    public partial class App
    {
        private const string ClientFolderName = "SurveillanceClient";
        private const string ServerConfigurationFileName = "ServerConfiguration.xml";

        private MultiMonitorsController _multiMonitorsController;
        private GuardController _guardController;
        private ClientConfigsProvider _clientConfigsProvider;
        private PluginClientToolSet _pluginClientToolSet;
        private ClientCommonConfigChangesDetector _commonConfigChangesDetector;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            SensorScreenHelper.FixWpfTabletSupportProblems();

            var commandLineArgs = CommandLineArgs.Parse(e.Args);
            ClientContext.StartupInfo = new StartupInfo(commandLineArgs);
            var appTerminator = new AppTerminator(this);
            ClientShutdown.AppTerminator = appTerminator;
            GuiSdkStyleDictionary.ApplyTemplates(this);

            try
            {
                if (!Start(commandLineArgs, appTerminator))
                    Shutdown(0);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "Client start failed.");
                MessageBox.Show(ex.Message, Strings.Configurator.ConfigStorage.ClientName, MessageBoxButton.OK, MessageBoxImage.Error);
                Shutdown(1);
            }
        }

        protected override void OnExit(ExitEventArgs e)
        {
            _commonConfigChangesDetector?.Dispose();
            _guardController?.Dispose();
            _pluginClientToolSet?.Dispose();
            _multiMonitorsController?.Dispose();
            _clientConfigsProvider?.Dispose();
            base.OnExit(e);
        }

        private bool Start(CommandLineArgs commandLineArgs, AppTerminator appTerminator)
        {
            var clientFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ClientFolderName);

            var serviceLocator = ServiceLocator.GetInstance();
            var userInteractiveService = new UserInteractiveService();
            serviceLocator.RegisterService<IUserInteractiveService>(userInteractiveService);
            var userAuthenticationService = new UserAuthenticationService();
            AuthBase.Initialize(userAuthenticationService);

            var server = new ServerStandIn(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ServerConfigurationFileName), userAuthenticationService);
            ClientManager.Initialize(server.ConfigController, server.RtChannelsProvider);
            serviceLocator.RegisterService(server.ClientLibServicesFabric);
            serviceLocator.RegisterService<IClientNetworkSystemFabric>(new ClientNetworkSystemFabric(server.ArchiveEventsReader));
            CommandRequest.Executor = new CommandRequestExecutor();
            var serversStorage = new ServersStorage();
            serviceLocator.RegisterService(serversStorage);
            serviceLocator.RegisterService(new PasswordHelper(serversStorage));
            serviceLocator.RegisterService<IServerConnection>(server.Connection);
            serviceLocator.RegisterService<ICommonConfigController>(server.ConfigController);
            var cloudSingleUserCommonConfigProvider = new CloudSingleUserCommonConfigProvider(server.CloudCommonConfigReceiver);
            serviceLocator.RegisterService(cloudSingleUserCommonConfigProvider);
            InjectableFieldAttribute.ServiceResolver = serviceLocator.GetService;
            new GuiModule().RegisterServices(serviceLocator, null);

            var clientConfigsPath = Path.Combine(clientFolder, "Configs");
            var clientConfigFilesProvider = new ClientConfigFilesProvider(new ClientConfigRootPathProvider(clientConfigsPath));
            var autoUpdateRoutines = new AutoUpdateRoutines(userInteractiveService, new AutoUpdatePacketDownloader(), new ZipService());
            var autoUpdateService = new AutoUpdateService(autoUpdateRoutines, new AutoUpdateServiceOld(autoUpdateRoutines));
            var clientCloudAuthenticator = serviceLocator.GetService<IClientCloudAuthenticator>();
            var authenticationService = AuthenticationServiceFactory.Create();
            var issueRaiser = new IssueRaiser();

            using (var clientLaunchAuthenticator = new ClientLaunchAuthenticator(
                       commandLineArgs,
                       server.ConfigController,
                       server.PlatformServicesProvider,
                       new ViewerTitleParameters(),
                       authenticationService,
                       issueRaiser,
                       clientConfigFilesProvider,
                       userInteractiveService,
                       autoUpdateService,
                       new ServerSslCertificateAcceptWindowPresenter(new WindowPresenter(), userInteractiveService),
                       clientCloudAuthenticator,
                       server.ClientLibServicesFabric,
                       server.PlanImagesProvider,
                       serversStorage,
                       server.ClientSystemInfoController,
                       server.UserAuthenticationController))
            {
                var translationLicenceError = false;
                clientLaunchAuthenticator.TranslationLicenceError += () => translationLicenceError = true;
                if (!clientLaunchAuthenticator.Authenticate() || translationLicenceError)
                    return false;
            }

            _clientConfigsProvider = new ClientConfigsProvider(server.ConfigController, new VideoRenderParams(), clientConfigFilesProvider, userAuthenticationService);
            _clientConfigsProvider.ThrowInfo += userInteractiveService.ShowInfo;
            _clientConfigsProvider.InitializeLocalConfig();

            var ipcExchangePathProvider = new IpcExchangePathProvider(Path.Combine(clientFolder, "Exchange"));
            _multiMonitorsController = new MultiMonitorsController(_clientConfigsProvider, commandLineArgs, ipcExchangePathProvider);
            if (!_multiMonitorsController.InitializeOnMonitors())
                return false;

            _guardController = new GuardController(_clientConfigsProvider);
            _clientConfigsProvider.InitializeSession(userInteractiveService);

            var clientReloader = new ClientReloader(_clientConfigsProvider);
            var clientTerminator = new ClientTerminator(
                _multiMonitorsController,
                server.ConfigController,
                _clientConfigsProvider,
                commandLineArgs,
                authenticationService,
                appTerminator,
                ipcExchangePathProvider,
                userInteractiveService,
                clientReloader,
                server.UserAuthenticationController);

            var timeZoneSettingsProvider = new TimeZoneSettingsProvider(server.ConfigController, _clientConfigsProvider.AlwaysUseClientTimeZone);
            var multiServerConfigReader = new MultiServerConfigReader(server.ConfigController);
            serviceLocator.RegisterService<ITimeZoneSettingsProvider>(timeZoneSettingsProvider);
            serviceLocator.RegisterService<IArchiveFramesReceiverFabric>(server.ArchiveFramesReader);
            serviceLocator.RegisterService(server.ChannelsConfigReader);
            serviceLocator.RegisterService(server.ServerForChannelResolver);
            serviceLocator.RegisterService<IMultiServerConfigReader>(multiServerConfigReader);

            var clientWindow = new ClientWindow(
                _clientConfigsProvider,
                _guardController,
                clientTerminator,
                _multiMonitorsController,
                userAuthenticationService,
                userInteractiveService,
                new FrameDecodingService(),
                server.ArchiveRecordsReader,
                timeZoneSettingsProvider,
                server.ChannelsConfigReader,
                multiServerConfigReader,
                new DigitalSignatureService(_clientConfigsProvider, userInteractiveService),
                new CertificateGuiService(userInteractiveService),
                new WindowPresenter(),
                server.ArchiveFramesReader,
                server.ConfigController,
                server.RtChannelsProvider,
                server.ArchiveEventsReader,
                new AnalyseSystemFabric(),
                new ViewerTitleParameters(),
                new ProductTypeServicesProvider(),
                clientConfigsPath,
                server.DisabledFeaturesInfo,
                server.CrossCameraTrackingService,
                server.ArchiveDigitalSignatureProvider);
            serviceLocator.RegisterService(clientWindow.ArchiveIntervalsProvider);
            clientWindow.SetIssueSources(issueRaiser, server.RtChannelsController, server.RealTimeCameraChannelListener);
            _pluginClientToolSet = new PluginClientToolSet(ClientRuntime.GetInstance().GetHost(), server.ArchiveEventsReader, server.ConfigController,
                server.RtChannelsProvider, new ImageResizer(), new SystemInfoProvider());
            _pluginClientToolSet.Initialize(clientWindow);
            clientWindow.PluginClientToolSet = _pluginClientToolSet;
            clientWindow.InputControllerServices = server.InputControllerServices;
            clientWindow.ClientLibServicesFabric = server.ClientLibServicesFabric;
            var messengerConnection = server.MessengerHub.Connect(new ConnectedClientInfo
            {
                ClientId = Guid.NewGuid(),
                UserName = userAuthenticationService.CurrentUser?.Name,
                ComputerName = Environment.MachineName
            }, clientWindow);
            clientWindow.MessengerClient = ConnectMessenger(messengerConnection);
            clientWindow.ConnectedMonitorsManager = messengerConnection;
            clientWindow.ArchiveEpisodesService = server.ArchiveEpisodesService;
            var dxHostWindow = new ClientDxHostWindow();
            clientTerminator.Initialize(clientWindow, dxHostWindow);
            server.ConfigController.ConfigChangedCritical += () => Dispatcher.BeginInvoke(new Action(clientTerminator.Reload));
            _commonConfigChangesDetector = new ClientCommonConfigChangesDetector(server.ConfigController, cloudSingleUserCommonConfigProvider,
                server.ClientLibServicesFabric, server.UserAuthenticationController.GetUserCredentials());
            _commonConfigChangesDetector.ConfigurationChanged += () => issueRaiser.RaiseIssue(new ClientIssue(IssueCode.ReloadApplicationRequired));

            var clientWindowHost = new ClientWindowHost(clientWindow, clientTerminator, appTerminator, Strings.Configurator.ConfigStorage.ClientName);
            clientWindowHost.SetWindowSizeVirtualDisplayPositionStyle(
                MultiMonitorsController.CurrentClientCreatedOnMonitor,
                MultiMonitorsController.IsMultiMonitoringMode,
                true,
                _clientConfigsProvider.ClientSessionController.ClientWindowOptionsProvider);
            MainWindow = clientWindowHost;
            clientWindow.ClientRun();
            clientWindowHost.ActivateWindow();
            return true;
        }

        private MessengerClient ConnectMessenger(MessengerConnection connection)
        {
            var messengerClient = new MessengerClient(connection, connection, connection.Client);
            connection.MessageReceived += (sender, e) => Dispatcher.BeginInvoke(new Action(() => messengerClient.ReceiveMessage(e.Message)));
            connection.ConfirmationReceived += (sender, e) => Dispatcher.BeginInvoke(new Action(() => messengerClient.ReceiveConfirmation(e.MessageId, e.ReceiverId)));
            return messengerClient;
        }
    }
}
