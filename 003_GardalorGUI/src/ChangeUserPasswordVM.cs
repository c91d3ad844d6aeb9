/*
 * Runs a change-password dialog. It first checks that the new password matches its confirmation,
 * then, inside a wait dialog, asks every server in the injected storage to change the password in
 * parallel. Only when that step reports success does it apply the new password to the current
 * user, raise a server event, and store the MD5 hash of the new password in the current
 * credentials and startup arguments. It then raises OnSuccess. The three password properties hold
 * plain text pushed from the view, and CancelChangePasswordCommand only raises OnClosed.
 */
using System;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.Support;
using Gardalor.Util;
using GUISDK.Controls;
using GUISDK.Controls.WaitDialog;
using GUISDK.Helpers;
using GUISDK;
using Localization;
using Gardalor.RealTimeFrameProviding;
using Gardalor.ClientServer;

namespace Gardalor.GUI
{
    public class ChangeUserPasswordVm : BaseViewModel
    {
        [InjectableField]
        private readonly IUserInteractiveService _userInteractiveService;

        [InjectableField]
        private readonly ServersStorage _connectionServersUrlsStorage;

        public event Action OnClosed;
        public event Action OnSuccess;

        private User _newUser;

        public string OldPasswordNoHash
        {
            get { return NotifyPropertyGet(() => OldPasswordNoHash); }
            set { NotifyPropertySet(() => OldPasswordNoHash, value); }
        }

        public string UserPasswordNoHash
        {
            get { return NotifyPropertyGet(() => UserPasswordNoHash); }
            set { NotifyPropertySet(() => UserPasswordNoHash, value); }
        }

        public string UserPasswordConfirmNoHash
        {
            get { return NotifyPropertyGet(() => UserPasswordConfirmNoHash); }
            set { NotifyPropertySet(() => UserPasswordConfirmNoHash, value); }
        }


        public RelayCommand ChangePasswordCommand
        {
            // A new command is built on each read and bound to the object-parameter ChangePassword
            // overload.
            get { return new RelayCommand(ChangePassword); }
        }

        public RelayCommand CancelChangePasswordCommand
        {
            get { return new RelayCommand(o => { OnClosed?.Invoke(); }); }
        }

        private void ChangePassword(object o)
        {
            // A mismatch stops here, before any server is contacted or any state changes.
            if(UserPasswordNoHash != UserPasswordConfirmNoHash)
            {
                _userInteractiveService.ShowInfo(Strings.Configurator.PermissionsEditor.PasswordAreNotEquals);
                return;
            }
            _newUser = AuthG.CurrentUser;

            // Action runs under the wait dialog. On false the error is shown, and the user, local
            // credentials and startup arguments are left unchanged.
            if (!_userInteractiveService.TryShowWaitInfo(Strings.Configurator.ConfiguratorMain.ConnectingToServer, Action))
            {
                _userInteractiveService.ShowInfo(Strings.Configurator.PermissionsEditor.ChangePassword.ErrorChangePass);
                return;
            }
            _newUser.ApplyPassword(UserPasswordConfirmNoHash);
            CoreEventController.GenerateCoreEventOnServer(CoreEvent.CreateSystemEvent(new ChangeUserPasswordFromClientEvent(), InitiatorProvider.GetInitiator(),
                EventCategories.None));
            Logger.BuildClientLogger("Authentification").LogInfo($"Password change by user: {AuthG.CurrentUser.Name} was successful.");
            var connectionData = AuthG.GetConnectionData();
            // Rebuilds the credentials from the stored connection data, keeping server, port,
            // login, user name, user type and authentication mode and replacing only the password
            // hash.
            AuthG.SetCurrentCredentialsAndUser(new ConnectionCredentials(connectionData.ServerIp, connectionData.ServerPort,
                    connectionData.GetLoginName(), connectionData.GetUser().UserName, MD5Helper.MD5HashWithCheckEmpty(UserPasswordNoHash),
                    connectionData.GetUser().UserType, AuthG.GetAuthenticationMode()), _newUser);
            ClientContext.StartupInfo.CommandLineArgs.PassHash = MD5Helper.MD5HashWithCheckEmpty(UserPasswordNoHash);
            _userInteractiveService.ShowInfo(Strings.Configurator.PermissionsEditor.ChangePassword.PassSuccessChanged);
            OnSuccess?.Invoke();
        }

        private object Action(IWaitDialogProgress host)
        {
            try
            {
                // Starts one task per server URL set. WhenAll with GetResult blocks this
                // wait-dialog worker until every task has finished.
                var allUrls = _connectionServersUrlsStorage.GetAllUrls();
                var ts = new TaskAggregator();
                foreach (var connectionServerUrl in allUrls)
                {
                    ts.StartNew(string.Empty, () => { ChangePassword(connectionServerUrl); });
                }
                ts.WhenAll().GetAwaiter().GetResult();
            }
            catch(ConfigProviderException ex)
            {
                // Only ConfigProviderException is caught. It is logged with the user name and
                // replaced by a plain Exception, while other exception types propagate unchanged.
                Logger.LogHandledException(ex, "Error changing password, user: " + AuthG.CurrentUser.Name);
                throw new Exception();
            }
            return null;
        }

        private void ChangePassword(ServerUrls connectionServerUrls)
        {
            // The provider authenticates with the current session's AuthInfo. The authInfo below
            // carries the user's old plain-text password, or an empty string if none was entered,
            // for the change request itself.
            var provider = new ConfigProvider(connectionServerUrls, AuthInfo.GetCurrent());
            var authInfo = new AuthInfo
                               {
                                   UserName = AuthG.CurrentUser.Name,
                                   Password = OldPasswordNoHash ?? String.Empty
                               };
            provider.ChangeUserPassword(authInfo, UserPasswordNoHash);
        }
    }
}
