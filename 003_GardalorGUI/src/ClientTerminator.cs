/*
 * Handles the ways the client GUI ends or restarts: reload, relogin with new credentials, exit by
 * the user with a rights check, orderly terminate, and hard terminate. Initialize must be given
 * the main window before any of these except HardTerminate, because the shared helpers call into
 * that window. The orderly paths cancel the user alarm, reset the changed-config state and save
 * the session before they dispose the window or ask the app terminator to end. Reload, Relogin and
 * a checked ExitByUser also tell the clients on other monitors to quit. The status window is
 * requested from another process through an IPC exchange file.
 */
using System;
using Gardalor.Config;
using Gardalor.GUI.GardalorClient;
using Gardalor.Network;
using Gardalor.RealTimeFrameProviding;
using GUISDK;
using Localization;

namespace Gardalor.GUI
{
    public class ClientTerminator : IClientTerminator
    {
        private readonly CommandLineArgs _commandLineArgsObj;
        private readonly Gardalor.IAuthenticationService _authenticationService;
        private readonly IAppTerminator _appTerminator;
        private readonly MultiMonitorsController _multiMonitorsController;
        private readonly ICommonConfigController _commonConfigController;
        private readonly ClientConfigsProvider _clientConfigsProvider;
        private readonly InterproccessEventsExchange _interproccessEventsExchange;

        private readonly IUserInteractiveService _userInteractiveService;
        private readonly ClientReloader _clientReloader;
        private readonly IUserAuthenticationController _userAuthenticationController;

        private ClientWindow _clientMainWindowContent;
        private ClientDxHostWindow _dxHostWindow;

        public event Action BeforeClientAppUserExit;

        public ClientTerminator(MultiMonitorsController multiMonitorsController
                                , ICommonConfigController commonConfigController
                                , ClientConfigsProvider clientConfigsProvider
                                , CommandLineArgs commandLineArgs
                                , IAuthenticationService authenticationService
                                , IAppTerminator appTerminator
                                , IpcExchangePathProvider ipcExchangePathProvider
                                , IUserInteractiveService userInteractiveService
                                , ClientReloader clientReloader
                                , IUserAuthenticationController userAuthenticationController)
        {
            // The constructor rejects the first seven dependencies when they are null;
            // userInteractiveService, clientReloader and userAuthenticationController are stored
            // as given.
            if (multiMonitorsController == null)
                throw new ArgumentNullException(nameof(multiMonitorsController));
            if (commonConfigController == null)
                throw new ArgumentNullException(nameof(commonConfigController));
            if (clientConfigsProvider == null)
                throw new ArgumentNullException(nameof(clientConfigsProvider));
            if (commandLineArgs == null)
                throw new ArgumentNullException(nameof(commandLineArgs));
            if (authenticationService is null)
                throw new ArgumentNullException(nameof(authenticationService));
            if (appTerminator == null)
                throw new ArgumentNullException(nameof(appTerminator));
            if (ipcExchangePathProvider == null)
                throw new ArgumentNullException(nameof(ipcExchangePathProvider));

            _multiMonitorsController = multiMonitorsController;
            _commonConfigController = commonConfigController;
            _clientConfigsProvider = clientConfigsProvider;

            _commandLineArgsObj = commandLineArgs;
            _authenticationService = authenticationService;
            _appTerminator = appTerminator;

            _userInteractiveService = userInteractiveService;
            _clientReloader = clientReloader;
            _userAuthenticationController = userAuthenticationController;

            // The path provider is used only to build this exchange over "statuswndcexchange.bin",
            // so it is not kept as a field.
            _interproccessEventsExchange = new InterproccessEventsExchange(ipcExchangePathProvider, "statuswndcexchange.bin");
        }

        /// <summary>
        /// Must run before Reload, Relogin, ExitByUser or Terminate, because their helpers
        /// dereference the main window; a null argument throws.
        /// </summary>
        public void Initialize(ClientWindow clientMainWindowContent, ClientDxHostWindow dxHostWindow)
        {
            if(clientMainWindowContent == null)
                throw new ArgumentNullException(nameof(clientMainWindowContent));
            if(dxHostWindow == null)
                throw new ArgumentNullException(nameof(dxHostWindow));
            _clientMainWindowContent = clientMainWindowContent;
            _dxHostWindow = dxHostWindow;
        }

        public void Reload()
        {
            "Reload".Trace();
            // The steps run in this order: the other monitors are told to quit and the session is
            // saved while the main window is still alive, since the save stops that window's
            // timers. Only after that is the window disposed and the reloader asked to restart the
            // client.
            SendClientCloseEventToOtherMonitors();
            CancelUserAlarmAndResetChangedConfigState();
            SaveClientSession();

            _clientMainWindowContent.Dispose();
            _clientReloader.TryReloadClient(true);
        }

        public void Relogin()
        {
            // If Authenticate does not succeed, the method returns without any change, and the
            // running session continues.
            if (!TryRelogin())
                return;

            "Relogin".Trace();
            SendClientCloseEventToOtherMonitors();
            // Unlike Reload, this path clears the stored command-line arguments before the client
            // is restarted.
            ClearAuthFromCommandLine();
            CancelUserAlarmAndResetChangedConfigState();
            SaveClientSession();

            _clientMainWindowContent.Dispose();
            _clientReloader.TryReloadClient(true);
        }

        public void ExitByUser(bool checkUserCanClose = true)
        {
            // The close event goes to the server before the rights check, so it is generated even
            // when the user turns out not to be allowed to close.
            CoreEventController.GenerateCoreEventOnServer(CoreEvent.CreateSystemEvent(new CloseClientEvent(), _userAuthenticationController.GetInitiator(), EventCategories.Base));

            // With checkUserCanClose set to false, the rights check, the quit event to other
            // monitors and BeforeClientAppUserExit are all skipped. The remaining cleanup still
            // runs.
            if (checkUserCanClose) {
                if(!CanUserShutdownApp())
                    return;
            }

            "ExitByUser".Trace();
            if (checkUserCanClose)
                SendClientCloseEventToOtherMonitors();
            if(checkUserCanClose)
                RaiseBeforeUserExit();
            
            ClearAuthFromCommandLine();
            SendIpcEventShowStatusWindow();
            CancelUserAlarmAndResetChangedConfigState();
            SaveClientSession();
            
            // Exit code 0 is passed along with a reason text that records whether rights were
            // verified.
            _appTerminator.TryTerminateApp(0, $"User exit and client shutdown " +
                $"Rights Verification {checkUserCanClose})");
        }

        public void Terminate()
        {
            // This path has no server event, rights check, monitor broadcast or argument clearing,
            // but it still saves the session before it requests exit code 0.
            SendIpcEventShowStatusWindow();
            CancelUserAlarmAndResetChangedConfigState();
            SaveClientSession();
            _appTerminator.TryTerminateApp(0, "Client shutdown due to an error with normal resources release");
        }

        public void HardTerminate()
        {
            // The app terminator is asked to end with an empty reason, and then the process is
            // ended natively. The alarm cancel and session save done by the other paths are
            // skipped.
            _appTerminator.TryTerminateApp("");
            NativeMethods.TerminateProcess(0);
        }

        private void CancelUserAlarmAndResetChangedConfigState()
        {
            _clientMainWindowContent.CancelUserAlarm();
            _commonConfigController.ResetChangedConfigState();
        }

        private bool TryRelogin()
        {
            // The previous user name, together with the client name, goes into the credentials
            // handed to Authenticate over the main window. On success, the new user name, password
            // and user type are copied field by field into the object that GetUserCredentials
            // returns, and the new credentials are saved.
            var prevUserName = _userAuthenticationController.GetUserCredentials().GetAuthInfo().UserName;

            var credentials = new ClientCredentials(Strings.Configurator.ConfigStorage.ClientName, prevUserName);
            if (!_authenticationService.Authenticate(_clientMainWindowContent, credentials))
                return false;

            var newCredentials = _authenticationService.Credentials;
            var userCred = _userAuthenticationController.GetUserCredentials();
            userCred.GetAuthInfo().UserName = newCredentials.GetAuthInfo().UserName;
            userCred.GetAuthInfo().Password = newCredentials.GetAuthInfo().Password;
            userCred.GetAuthInfo().UserType = newCredentials.GetAuthInfo().UserType;
            _userAuthenticationController.SaveCredentials(newCredentials);

            return true;
        }

        private bool CanUserShutdownApp()
        {
            // The checks stop at the first failure, and each failure shows a single message: a
            // missing common config or a missing current user, then a blocked user, then a group
            // without shutdown rights.
            User user = Gardalor.Support.AuthBase.CurrentUser;

            if (_clientConfigsProvider.CommonConfig == null || user == null)
            {
                _userInteractiveService.ShowInfo(Strings.Common.MsgWrongAuthentificate);
                return false;
            }
            if (user.IsBlocked)
            {
                _userInteractiveService.ShowInfo(Strings.ConfigStorage.Errors.UserBlocked);
                return false;
            }
            if (!user.Group.CanShutdown)
            {
                _userInteractiveService.ShowInfo(Strings.GUI.MainWindow.UserHaveNoRightsToCloseClient, Gardalor.Support.AuthBase.CurrentUser.DisplayName);
                return false;
            }
            return true;
        }

        private void ClearAuthFromCommandLine()
        {
            _commandLineArgsObj.Clear();
        }

        private void SaveClientSession()
        {
            // The session timers are stopped before the save, and WaitForSaveSession is called
            // before returning. Every caller goes on to dispose the window or end the process
            // right after this.
            _clientMainWindowContent.StopSessionTimers();
            _clientConfigsProvider.SaveCurrentSessionWithCorrectCloseFlag(true);
            _clientConfigsProvider.WaitForSaveSession();
        }

        private void SendIpcEventShowStatusWindow()
        {
            // Any exception is traced and swallowed, so a failing IPC exchange cannot stop the
            // shutdown steps that follow.
            try
            {
                var notifyEvtShowStatusWindow = new ShowStatusWindowNotify(Gardalor.Util.GardalorDirectorySystem.GetPathToClientExecutableFile());
                _interproccessEventsExchange.SendEvent(notifyEvtShowStatusWindow);
            }
            catch (Exception ex)
            {
                ex.TryTrace("dpqklwpdldedweqldp2i3ei9");
            }
        }

        private void SendClientCloseEventToOtherMonitors()
        {
            _multiMonitorsController?.SendEvent(new InterClientEventQuit());
        }

        private void RaiseBeforeUserExit()
        {
            BeforeClientAppUserExit?.Invoke();
        }
    }
}
