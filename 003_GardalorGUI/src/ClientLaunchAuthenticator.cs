/*
 * Authenticates the desktop client at launch and prepares the session that follows. Authenticate
 * first tries a login with no prompts, using the command-line credentials through TryAuthorize.
 * TryAuthorize asks the cloud authenticator and, if that gives no verdict, runs the auto-update
 * step and then downloads the user's common config behind a wait dialog. If that does not succeed,
 * the interactive authentication service is used instead. The credentials that worked are written
 * back into the shared CommandLineArgs object, and then local config settings, clock sync,
 * connection registration and login logging run. Wrapper methods catch SSL-certificate and
 * protocol exceptions from the methods they call and retry those calls.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Threading.Tasks;
using Gardalor.ActiveDirectory;
using Gardalor.ClientServer;
using Gardalor.ClientServer.ClientLib;
using Gardalor.Common;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.GUI.Authentication.Cloud;
using Gardalor.GUI.AutoUpdate;
using Gardalor.GUI.Security;
using Gardalor.Network;
using Gardalor.PlatformDependent.SystemClock.Exceptions;
using Gardalor.RealTimeFrameProviding;
using Gardalor.SelfDiagnostics.Issues;
using GUISDK;
using GUISDK.Controls;
using GUISDK.Utils;
using Localization;

namespace Gardalor.GUI
{
    public class ClientLaunchAuthenticator : IClientLaunchAuthenticator
    {
        /// <summary>
        /// Command-line arguments supply the initial credentials and later receive the ones that
        /// actually succeeded, so other code reading this object sees the final host, port,
        /// protocol and user.
        /// </summary>
        private readonly CommandLineArgs _commandLineArgsObj;
        private readonly ICommonConfigController _commonConfigController;
        private readonly IPlatformServicesProvider _platformServicesProvider;
        private readonly IViewerTitleParameters _viewerTitleParameters;
        private readonly IAuthenticationService _authenticationService;
        private readonly IssueRaiser _issueRaiser;
        private readonly IClientConfigFilesProvider _clientConfigFilesProvider;
        private readonly IUserInteractiveService _userInteractiveService;
        private readonly IAutoUpdateService _autoUpdateService;
        private readonly IServerSslCertificateAcceptWindowPresenter _serverSslCertificateAcceptWindowPresenter;
        private readonly IUserAuthenticationController _userAuthenticationController;
        private readonly IClientCloudAuthenticator _clientCloudAuthenticator;
        private readonly IClientLibServicesFabric _clientLibServicesFabric;
        private readonly IConnectionServersUrlsStorage _connectionServersUrlsStorage;
        private readonly IPlanImagesProvider _planImagesProvider;
        private readonly IClientSystemInfoController _clientSystemInfoController;

        /// <summary>
        /// Stores the dependencies. Each argument that is checked below throws
        /// ArgumentNullException when it is null.
        /// </summary>
        public ClientLaunchAuthenticator(
            CommandLineArgs commandLineArgsObj,
            ICommonConfigController commonConfigController,
            IPlatformServicesProvider platformServicesProvider,
            IViewerTitleParameters viewerTitleParameters,
            IAuthenticationService authenticationService,
            IssueRaiser issueRaiser,
            IClientConfigFilesProvider clientConfigFilesProvider,
            IUserInteractiveService userInteractiveService,
            IAutoUpdateService autoUpdateService,
            IServerSslCertificateAcceptWindowPresenter serverSslCertificateAcceptWindowPresenter,
            IClientCloudAuthenticator clientCloudAuthenticator,
            IClientLibServicesFabric clientLibServicesFabric,
            IPlanImagesProvider planImagesProvider,
            IConnectionServersUrlsStorage connectionServersUrlsStorage,
            IClientSystemInfoController clientSystemInfoController,
            IUserAuthenticationController userAuthenticationController)
        {
            if (commandLineArgsObj == null)
                throw new ArgumentNullException(nameof(commandLineArgsObj));

            if (commonConfigController == null)
                throw new ArgumentNullException(nameof(commonConfigController));

            if (platformServicesProvider == null)
                throw new ArgumentNullException(nameof(platformServicesProvider));

            if (viewerTitleParameters == null)
                throw new ArgumentNullException(nameof(viewerTitleParameters));

            if (authenticationService == null)
                throw new ArgumentNullException(nameof(authenticationService));

            if (issueRaiser == null)
                throw new ArgumentNullException(nameof(issueRaiser));

            if (clientConfigFilesProvider == null)
                throw new ArgumentNullException(nameof(clientConfigFilesProvider));

            if (autoUpdateService == null)
                throw new ArgumentNullException(nameof(autoUpdateService));

            if (serverSslCertificateAcceptWindowPresenter == null)
                throw new ArgumentNullException(nameof(serverSslCertificateAcceptWindowPresenter));

            _commandLineArgsObj = commandLineArgsObj;
            _commonConfigController = commonConfigController;
            _platformServicesProvider = platformServicesProvider;
            _viewerTitleParameters = viewerTitleParameters;
            _authenticationService = authenticationService;
            _issueRaiser = issueRaiser;
            _clientConfigFilesProvider = clientConfigFilesProvider;
            _userInteractiveService = userInteractiveService;
            _autoUpdateService = autoUpdateService;
            _serverSslCertificateAcceptWindowPresenter = serverSslCertificateAcceptWindowPresenter;
            _userAuthenticationController = userAuthenticationController;
            _clientCloudAuthenticator = clientCloudAuthenticator;
            _clientLibServicesFabric = clientLibServicesFabric;
            _planImagesProvider = planImagesProvider;
            _connectionServersUrlsStorage = connectionServersUrlsStorage;
            _clientSystemInfoController = clientSystemInfoController;
        }

        /// <summary>
        /// Holds no resources, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Raised by TryUpdateAndReceiveConfig when the client language check fails. Login still
        /// continues afterwards.
        /// </summary>
        public event Action TranslationLicenceError;

        /// <summary>
        /// Returns true only when the whole launch sequence finishes. Any exception thrown anywhere
        /// in the outer try is logged and turned into false, so callers never see an exception from
        /// this method.
        /// </summary>
        public bool Authenticate()
        {
            try
            {
                UserType userType;

                // Cloud launches switch the authentication controller to cloud mode before the
                // credentials are built. Other launches pick Active Directory or server users from
                // the external-user flag.
                if (_commandLineArgsObj.IsCloud)
                {
                    userType = UserType.ClientCloudUser;

                    _userAuthenticationController.SetAuthenticationModeAndReload(AuthenticationMode.Cloud);
                }
                else
                {
                    userType = _commandLineArgsObj.IsExternalUser ? UserType.ActiveDirectoryUser : UserType.ServerUser;
                }

                AuthenticationMode authenticationMode = _commandLineArgsObj.IsCloud ? AuthenticationMode.Cloud : AuthenticationMode.LocalServer;

                // Chooses the port that matches the requested protocol. For example, with
                // Unencrypted and ServerPort 8080 the plain port is used; any other protocol value
                // takes ServerSslPort instead.
                int serverPort = _commandLineArgsObj.UserConnectionProtocol == NetworkProtocol.Unencrypted ? _commandLineArgsObj.ServerPort : _commandLineArgsObj.ServerSslPort;

                Credentials credentials = new Credentials(
                    _commandLineArgsObj.ServerIp,
                    serverPort,
                    _commandLineArgsObj.UserConnectionProtocol,
                    _commandLineArgsObj.UserName,
                    _commandLineArgsObj.PassHash,
                    userType,
                    authenticationMode);

                bool isAuthorizeInternal = false;

                // The prompt-free attempt needs a host, a non-zero port and a user name. If any of
                // them is missing, it is skipped and the user goes straight to the interactive
                // dialog.
                if (credentials.Host != "" && credentials.Port != 0 && credentials.GetAuthInfo().UserName != "")
                {
                    isAuthorizeInternal = ((IClientLaunchAuthenticator)this).TryAuthorize(credentials);
                }

                // Falls back to the interactive authentication service when the quick path was
                // skipped or failed. A known host pre-fills the dialog's server URLs.
                if (!isAuthorizeInternal)
                {
                    string serverName = Strings.Configurator.ConfigStorage.ClientName;

                    ConnectionParameters connectionParameters;

                    if (!string.IsNullOrEmpty(credentials.Host))
                    {
                        connectionParameters = new ConnectionParameters(serverName, credentials.GetServerUrls());
                    }
                    else
                    {
                        connectionParameters = new ConnectionParameters(serverName);
                    }

                    // A false result from the dialog ends the launch. On success, the service's
                    // credentials replace the command-line ones for the rest of this method.
                    if (!_authenticationService.Authenticate(this, connectionParameters))
                    {
                        return false;
                    }

                    credentials = _authenticationService.Credentials;
                }

                CommonConfig commonConfig = _commonConfigController.GetCommonConfig();

                // Copies the credentials that worked back into the command-line arguments. Only
                // the port field that matches the final protocol is overwritten, so the other port
                // keeps its earlier value.
                _commandLineArgsObj.ServerIp = credentials.Host;

                if (credentials.GetConnectionProtocol() == NetworkProtocol.Encrypted)
                {
                    _commandLineArgsObj.ServerSslPort = credentials.Port;
                }
                else
                {
                    _commandLineArgsObj.ServerPort = credentials.Port;
                }

                _commandLineArgsObj.UserConnectionProtocol = credentials.GetConnectionProtocol();
                _commandLineArgsObj.UserName = credentials.GetAuthInfo().UserName;
                _commandLineArgsObj.PassHash = credentials.GetAuthInfo().Password;
                // Any user type other than ServerUser is recorded as external, including cloud and
                // Active Directory users.
                _commandLineArgsObj.IsExternalUser = credentials.GetAuthInfo().UserType == UserType.ServerUser ? false : true;

                _userAuthenticationController.SaveUserPreferencesSettings(credentials);

                string clientLocalConfigFilePath = _clientConfigFilesProvider.GetLocalConfigFilePath(commonConfig.Id);

                // The local config file is optional. When it exists, any error while reading or
                // applying it is only logged and login continues.
                if (FileSystemHelper.FileExists(clientLocalConfigFilePath))
                {
                    try
                    {
                        LocalConfig clientConfig = LocalConfigSerializer.LoadLocalConfig(clientLocalConfigFilePath);

                        // Proxying is turned on if either rule holds: the local config enables
                        // proxy servers and the common config has more than one server, or the
                        // current user is a union user and the local config asks for proxying by
                        // default.
                        bool needEnableProxyByDefault =
                            clientConfig.IsProxyServers &&
                            commonConfig.ServersCount > 1;

                        bool needEnableProxyInSilverlightOrUnionUserCase =
                            _userAuthenticationController.CurrentUser.IsUnionUser &&
                            clientConfig.IsShouldEnableProxyByDefault;

                        bool needEnableProxy = needEnableProxyByDefault || needEnableProxyInSilverlightOrUnionUserCase;

                        CommandInteraction.SetEnabledProxyForEnabledArchives(needEnableProxy);

                        // The debug title takes precedence. Frame info is added only when debug
                        // info is off, so at most one of the two title types is added here.
                        if (clientConfig.IsShowDebugVideoInfo == true)
                        {
                            _viewerTitleParameters.AddTitleType(ViewerTitleInfoType.Debug);
                        }
                        else if (clientConfig.IsShowVideoInfo == true)
                        {
                            _viewerTitleParameters.AddTitleType(ViewerTitleInfoType.FrameInfo);
                        }

                        _viewerTitleParameters.CaptionParameters = clientConfig.VideoViewerCaptionParameters;
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(ex, "Failed to download the local configuration file immediately after authorization.");
                    }
                }

                ClientAuthenticationDataController.Initialize();

                // The returned task is not awaited, so login carries on while the clock sync runs
                // in the background.
                SynchronizeSystemTimeWithServerAsync(credentials.Host);

                // If the host name cannot be read it stays an empty string, and the connection is
                // still registered with that empty value.
                string hostName = "";
                try
                {
                    hostName = Dns.GetHostName();
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex, "Failed to find out the name of the host.");
                }

                string authLogMessage = string.Empty;

                User user = _userAuthenticationController.CurrentUser;

                // Without a current user, no viewer connection is registered and the login log
                // message stays empty. The name in the info log then comes out blank through the
                // null-conditional access.
                if (user != null)
                {
                    string domainName = string.Empty;
                    authLogMessage = Strings.GUI.AuthenticateWnd.UseMacroscopCredentials;

                    // For external users the display name is sent as the domain name and the
                    // Active Directory log text is used. Other users are registered with an empty
                    // domain.
                    if (user.IsExternal)
                    {
                        domainName = user.DisplayName;
                        authLogMessage = Strings.GUI.AuthenticateWnd.UseActiveDirectoryCredentials;
                    }

                    _userAuthenticationController.RegisterViewerConnection(user.Id, NetworkAddressHelper.LocalClientIp, hostName, domainName, ClientType.CLIENT.GetLocalizedDescription());
                }

                LogController.Log("LoginSuccessful", authLogMessage);

                Logger.Get("Authentification").LogInfo("Successful authorization: " + user?.Name + ".");
                CoreEventController.GenerateCoreEventOnServer(CoreEvent.CreateSystemEvent(new AuthorizationEvent(), _userAuthenticationController.GetInitiator(), EventCategories.None));

                // Performance counters start only after every earlier step has succeeded, just
                // before the method reports success.
                StartPerformanceCounters.Start(PerformanceCountersSettings.Instance.GetCounters());
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "");
                return false;
            }
        }

        /// <summary>
        /// Used both by Authenticate and through the interface. A cloud result of Ok or Failed is
        /// final; any other result falls through to the normal update-and-config path.
        /// </summary>
        bool IClientLaunchAuthenticator.TryAuthorize(Credentials credentials)
        {
            ClientCloudAuthenticationResult result = _clientCloudAuthenticator.TryAuthorize(credentials);

            switch (result)
            {
                case ClientCloudAuthenticationResult.Ok:
                    return true;
                case ClientCloudAuthenticationResult.Failed:
                    return false;
            }

            bool isUpdateAndConfigReceived = TryUpdateAndReceiveConfig(credentials, out CommonConfig config);

            // The common config and system info are stored only when both the update step and the
            // config download have succeeded.
            if (isUpdateAndConfigReceived)
            {
                _commonConfigController.SetCommonConfig(config);
                _clientSystemInfoController.AddSystemInfo(config.Name, config);
            }

            return isUpdateAndConfigReceived;
        }

        /// <summary>
        /// Runs the clock sync on a thread-pool task. Only SynchronizeSystemTimeException is caught
        /// and logged as a warning; other exceptions stay inside the returned task.
        /// </summary>
        private Task SynchronizeSystemTimeWithServerAsync(string serverIp)
        {
            return Task.Run(() =>
            {
                try
                {
                    _platformServicesProvider
                        .GetSystemClockSyncService()
                        .SynchronizeSystemTimeWithServer(serverIp);
                }
                catch (SynchronizeSystemTimeException ex)
                {
                    Logger.GetLogger().LogWarning(ex.ToString());
                }
            });
        }

        /// <summary>
        /// Downloads the user's config, then asks the connected server for its info, records
        /// connection URLs, and initializes authentication data with the config and the server ID.
        /// The caller receives a copy made by CloneHelper.DeepClone, or null if the provider
        /// returned null.
        /// </summary>
        private CommonConfig GetConfig(Credentials credentials)
        {
            try
            {
                ServerUrls serverUrls = new ServerUrls(credentials.GetServerUrls());

                var configProvider = _clientLibServicesFabric.CreateSingleUserConfigProvider(serverUrls, credentials.GetAuthInfo());
                var commonConfig = configProvider.GetSingleUserConfig(ClientsConfigPriority.NetworkHighLocalLow);

                var serverInfo = GetServerInfo(credentials.Host, credentials.Port, credentials.GetConnectionProtocol());
                FillConnectionServersUrlsStorage(credentials.Host, credentials.Port, credentials.GetConnectionProtocol(), serverInfo, commonConfig);

                ClientAuthenticationDataController.Initialize(commonConfig, serverInfo.ServerId);

                return commonConfig != null ? CloneHelper.DeepClone<CommonConfig>(commonConfig) : null;
            }
            catch (ConfigProviderServConnException)
            {
                throw;
            }
            catch (ConfigProviderException)
            {
                // Only Active Directory users get a second attempt with an older password format.
                // For every other user, and for a failed fallback, the original exception is
                // rethrown.
                if (credentials.GetAuthInfo().UserType != UserType.ActiveDirectoryUser)
                {
                    throw;
                }

                CommonConfig outConfig;
                if (!TryGetConfigWithOldUnencryptedAdPasswordIfNeed(credentials, out outConfig))
                {
                    throw;
                }
                return outConfig;
            }
        }

        /// <summary>
        /// Asks the server for its info at the address built from host, port and protocol. A
        /// response that is not a ServerInfoEx is reported as a NullReferenceException rather than
        /// being returned.
        /// </summary>
        private ServerInfoEx GetServerInfo(string serverIp, int serverPort, NetworkProtocol connectionProtocol)
        {
            ServerInfoEx serverInfo = CommandInteraction.GetServerInfo(new ServerInfoRequest(new ServerUrls(NetworkAddressHelper.GetServerAddress(serverIp, serverPort, connectionProtocol)))) as ServerInfoEx;

            if (serverInfo == null)
            {
                throw new NullReferenceException(nameof(serverInfo));
            }

            return serverInfo;
        }

        /// <summary>
        /// Builds the URLs of the server the client actually connected to and registers them for
        /// all servers in the config.
        /// </summary>
        private void FillConnectionServersUrlsStorage(string serverIp, int serverPort, NetworkProtocol connectionProtocol, ServerInfoEx serverInfo, CommonConfig config)
        {
            ServerUrls connectedServer;

            // When the config already knows this server by ID, its stored IP and port are
            // overwritten with the ones just used. For example, a config entry with host A is
            // switched to host B if B is where the client connected; the IP comparison ignores
            // case. URLs are then built from that entry for the current protocol.
            if (config.HasServer(serverInfo.ServerId))
            {
                Config.SecServer serverConfig = config.GetServer(serverInfo.ServerId);

                if (string.Compare(serverConfig.ServerNetworkInfo.Ip, serverIp, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    serverConfig.ServerNetworkInfo.Ip = serverIp;
                }

                if (serverConfig.ServerNetworkInfo.Port != serverPort)
                {
                    serverConfig.ServerNetworkInfo.Port = serverPort;
                }

                connectedServer = serverConfig.GetServerUrls(connectionProtocol);
            }
            else
            {
                // A server missing from the config gets URLs built directly from the address used,
                // tagged with the ID the server reported.
                connectedServer = new ServerUrls(NetworkAddressHelper.GetServerAddress(serverIp, serverPort, connectionProtocol), serverInfo.ServerId);
            }

            // Takes the client IP as the server saw it. Authenticate later sends this value when
            // it registers the viewer connection.
            NetworkAddressHelper.LocalClientIp = serverInfo.ClientIp;

            _connectionServersUrlsStorage.SetFirstConnectedServer(connectedServer);

            // Registers the connected server's URLs under each server ID in the config, unless an
            // entry already exists for that ID.
            foreach (Config.SecServer server in config.Servers)
            {
                CommandInteraction.AddConnectionServerUrlsIfNotExist(connectedServer, server.Id);
            }
        }

        /// <summary>
        /// Wraps ProcessAutoUpdate with two recoveries; every other exception is logged and returns
        /// false.
        /// </summary>
        private bool TryProcessAutoUpdate(Credentials credentials)
        {
            try
            {
                try
                {
                    return ProcessAutoUpdate(credentials);
                }
                catch (SslServerConnectionException)
                {
                    string serverIp = credentials.GetServerUrls();

                    if (!_serverSslCertificateAcceptWindowPresenter.ShowServerSslCertificateAcceptDialog(serverIp))
                        return false;

                    return ProcessAutoUpdate(credentials);
                }
                catch (HttpDeniedServerConnectionException ex)
                {
                    credentials.SetConnectionProtocol(NetworkProtocol.Encrypted);
                    credentials.Port = ex.SslPort;

                    return TryProcessAutoUpdate(credentials);
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "TryLoginToServerAndGetConfig -> ProcessAutoUpdate");
            }

            return false;
        }

        /// <summary>
        /// Returns true when the update step finished or was not needed, and false after a handled
        /// error shown to the user. Cloud logins skip the update step entirely.
        /// </summary>
        private bool ProcessAutoUpdate(Credentials credentials)
        {
            try
            {
                if (credentials.GetAuthenticationMode() == AuthenticationMode.Cloud)
                {
                    return true;
                }

                // The update runs only when the no-auto-update switch is absent. Notice of a
                // failed earlier update is then given independently when the matching flag is set.
                if (!_commandLineArgsObj.NoAutoUpdate)
                {
                    _autoUpdateService.ProcessUpdate(credentials);
                }

                if (_commandLineArgsObj.UnsuccessfullUpdate)
                {
                    _autoUpdateService.NotifyAboutUnsuccessfullUpdate();
                }

                return true;
            }
            catch (ServerLicenseException ex)
            {
                _userInteractiveService.ShowInfo(ex.Message);
            }
            catch (ServerNotAuthentificatedException ex)
            {
                _userInteractiveService.ShowInfo(ex.Message);
            }
            catch (AdAuthenticationFailedException ex)
            {
                _userInteractiveService.ShowInfo(ex.Message);
            }
            catch (SslServerConnectionException)
            {
                throw;
            }
            catch (HttpDeniedServerConnectionException)
            {
                throw;
            }
            catch (ServerConnectionException ex)
            {
                _userInteractiveService.ShowInfo(ex.Message);
            }
            catch (ServerUserBlockedException)
            {
                _userInteractiveService.ShowInfo(Strings.ConfigStorage.Errors.UserBlocked);
            }
            catch (ServerConnectionsLimitReachedException)
            {
                _userInteractiveService.ShowInfo(Strings.ConfigStorage.Errors.UserLimitExceeded);
            }
            catch (ServerRequestErrorException)
            {
                VerifyServerAndNetworkProtocolVersion();
            }

            return false;
        }

        /// <summary>
        /// The update step runs first, and no config is requested if it fails. A null config also
        /// yields false, with the out parameter left null.
        /// </summary>
        private bool TryUpdateAndReceiveConfig(Credentials credentials, out CommonConfig config)
        {
            config = null;

            if (!TryProcessAutoUpdate(credentials))
            {
                return false;
            }

            CommonConfig cloneConfig = TryReceiveCommonConfig(credentials);

            if (cloneConfig == null)
            {
                return false;
            }

            // Event descriptions are filtered for the group of the user matched by the login's
            // auth info in the downloaded config.
            UserEventController userEventController = new UserEventController(EventController.GetInstance().EventDescriptions);

            UserGroup userGroup = cloneConfig.FindUserByAuthInfo(credentials.GetAuthInfo()).Group;

            userEventController.RemoveForbiddenEventsForUserGroup(userGroup);

            // A failed language check shows the error text when there is any and raises
            // TranslationLicenceError, but the config is still returned and the result is true.
            ClientLanguageChecker clientLanguageChecker = new ClientLanguageChecker(cloneConfig.GetAllowedLanguage());

            LanguageCheckResult languageCheckResult = clientLanguageChecker.Check();
            if (languageCheckResult.CheckFail)
            {
                string errorMessage = languageCheckResult.ErrorMessage;

                if (!String.IsNullOrEmpty(errorMessage))
                {
                    _userInteractiveService.ShowError(errorMessage);
                }
                TranslationLicenceError?.Invoke();
            }

            config = cloneConfig;

            return true;
        }

        /// <summary>
        /// Returns null when the user declines the certificate, when ReceiveCommonConfig handles an
        /// error itself, or when anything else throws. In the last case a server-not-found message
        /// is shown and the exception is logged.
        /// </summary>
        private CommonConfig TryReceiveCommonConfig(Credentials credentials)
        {
            try
            {
                try
                {
                    return ReceiveCommonConfig(credentials);
                }
                catch (ConfigProviderSslServConnException)
                {
                    string serverIp = credentials.GetServerUrls();

                    if (!_serverSslCertificateAcceptWindowPresenter.ShowServerSslCertificateAcceptDialog(serverIp))
                    {
                        return null;
                    }

                    return ReceiveCommonConfig(credentials);
                }
            }
            catch (Exception ex)
            {
                _userInteractiveService.ShowInfo(string.Format(Strings.Configurator.ConfigStorage.CantFindServer, credentials.GetServerUrls()));
                Logger.LogError(ex, "Exception occurred while TryReceiveCommonConfig from server: " + credentials.GetServerUrls());
            }

            return null;
        }

        /// <summary>
        /// Runs the download inside a wait dialog whose work function returns the config. Its
        /// result is read back with an 'as' cast, so any other result type gives null.
        /// </summary>
        private CommonConfig ReceiveCommonConfig(Credentials credentials)
        {
            try
            {
                string str = Strings.Configurator.ConfiguratorMain.ConnectingToServer;

                using (WaitDialog dialog = new WaitDialog(null, str, host =>
                {
                    return ReceiveCommonConfigAndPlans(credentials);
                }))
                {
                    dialog.Run();

                    return dialog.Result as CommonConfig;
                }
            }
            catch (ConfigProviderProductTypeException ex)
            {
                _userInteractiveService.ShowInfo(ex.Message);
                LogController.Log("LoginUnsuccessful");
            }
            catch (ConfigProviderSslServConnException)
            {
                throw;
            }
            catch (ConfigProviderServConnException ex)
            {
                // An unreachable server also raises a client issue that carries the server URLs,
                // in addition to the message shown and the failed-login log entry.
                ClientIssue issue = new ClientIssue(IssueCode.ConnectionToServerImpossible);
                issue.AddParameter(credentials.GetServerUrls());
                _issueRaiser.RaiseIssue(issue);
                _userInteractiveService.ShowInfo(ex.Message);
                LogController.Log("LoginUnsuccessful");
            }
            catch (ConfigProviderException ex)
            {
                _userInteractiveService.ShowInfo(ex.Message);
                LogController.Log("LoginUnsuccessful");
            }

            return null;
        }

        /// <summary>
        /// Downloads plan images for the config's plans, then removes stored images that no longer
        /// belong to them. Both steps use the config ID. Everything runs inside the wait dialog.
        /// </summary>
        private CommonConfig ReceiveCommonConfigAndPlans(Credentials credentials)
        {
            CommonConfig config = GetConfig(credentials);

            _planImagesProvider.LoadPlanImages(config.Plans, config.Id, credentials.GetServerUrls(), credentials.GetAuthInfo());
            _planImagesProvider.RemoveNonActualPlanImages(config.Plans, config.Id);

            return config;
        }

        /// <summary>
        /// Retries the config download for an Active Directory user against a server that may
        /// expect an older password format.
        /// </summary>
        private bool TryGetConfigWithOldUnencryptedAdPasswordIfNeed(Credentials credentials, out CommonConfig config)
        {
            config = null;

            try
            {
                ServerUrls serverUrls = new ServerUrls(credentials.GetServerUrls());
                var serverInfo = (ServerInfoEx)CommandInteraction.GetServerInfo(new ServerInfoRequest(serverUrls));

                Version adUserVersionWithBase64EncodedPassword = ActiveDirectoryUser.VersionWithBase64EncodedPassword;
                Version adUserVersionWithEncryptedPassword = ActiveDirectoryUser.VersionWithEncryptedPassword;

                Version parsedServerVersion = new Version(1,0);

                // '&&' binds tighter than '||', so the fallback runs when the server version is
                // empty, or when it parses and is below the encrypted-password version. An empty
                // version leaves parsedServerVersion at 1.0 for the next comparison. An
                // unparsable, non-empty version skips the fallback and returns false.
                if (string.IsNullOrEmpty(serverInfo.ServerVersion)
                    || Version.TryParse(serverInfo.ServerVersion, out parsedServerVersion)
                    && parsedServerVersion < adUserVersionWithEncryptedPassword)
                {
                    AuthInfo authInfo = credentials.GetAuthInfo();
                    var decryptedPassword = ActiveDirectoryUser.GetDecryptedPassword(authInfo.Password);
                    // Servers below the Base64 version get the decrypted password as plain text.
                    // Servers from that version up to the encrypted-password version get it
                    // Base64-encoded. The user type is changed to match in each case.
                    if (parsedServerVersion < adUserVersionWithBase64EncodedPassword)
                    {
                        authInfo.Password = decryptedPassword;
                        authInfo.UserType = UserType.ActiveDirectoryUserWithClearPassword;
                    }
                    else
                    {
                        authInfo.Password = decryptedPassword.ConvertToBase64();
                        authInfo.UserType = UserType.ActiveDirectoryUserWithBase64EncodedPassword;
                    }

                    // Repeats the same download, server info and URL registration steps as
                    // GetConfig, but with the changed auth info. Any exception is logged and the
                    // result is false.
                    var configProvider = _clientLibServicesFabric.CreateSingleUserConfigProvider(serverUrls, authInfo);
                    config = configProvider.GetSingleUserConfig(ClientsConfigPriority.NetworkHighLocalLow);

                    var serverInfo2 = GetServerInfo(credentials.Host, credentials.Port, credentials.GetConnectionProtocol());
                    FillConnectionServersUrlsStorage(credentials.Host, credentials.Port, credentials.GetConnectionProtocol(), serverInfo2, config);

                    ClientAuthenticationDataController.Initialize(config, serverInfo2.ServerId);

                    if (config != null)
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "Error trying to connect with Active Directory data to the old version");
            }

            return false;
        }

        /// <summary>
        /// Shows at most one explanatory message after a server request error. The server and
        /// protocol version strings are parsed with Version.Parse, which throws on text it cannot
        /// parse.
        /// </summary>
        private void VerifyServerAndNetworkProtocolVersion()
        {
            Version serverVersion = Version.Parse(CommandInteraction.ServerVersion);
            Version limitServerVersion = Version.Parse("3.1.0");

            string message;

            // When a web server version is present and the server version is below 3.1.0 (for
            // example 3.0.5), the update-server message is shown and the protocol check is
            // skipped.
            if (!string.IsNullOrWhiteSpace(CommandInteraction.WebServerVersion) && limitServerVersion > serverVersion)
            {
                message = string.Format(Strings.GUI.AutoUpdate.ConfIncorrectProtocolVersionUpdateServer, "3.6.84", CommandInteraction.ServerVersion, Strings.GUI.AutoUpdate.DifferentTypesWarning);
                _userInteractiveService.ShowInfo(message);
                return;
            }

            Version protocolLimitVersion = Version.Parse("1.12");
            Version protocolVersion = Version.Parse(CommandInteraction.ProtocolVersion);

            // A protocol version of 1.12 or lower ends the method with no message; for example,
            // 1.10 returns here, while 1.13 shows the incorrect-protocol message.
            if (protocolLimitVersion >= protocolVersion)
                return;

            string productName = Strings.Configurator.ConfigStorage.ClientName;

            message = string.Format(Strings.GUI.AutoUpdate.ConfIncorrectProtocolVersion,
                productName,
                CommandInteraction.ServerVersion,
                Strings.GUI.AutoUpdate.DifferentTypesWarning);

            _userInteractiveService.ShowInfo(message);
        }
    }
}
