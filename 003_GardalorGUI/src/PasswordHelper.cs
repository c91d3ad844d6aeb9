using System;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.Util;
using Localization;

namespace Gardalor.GUI
{
    public class PasswordHelper
    {
        private readonly ServersStorage _serversStorage;

        public PasswordHelper(ServersStorage serversStorage)
        {
            _serversStorage = serversStorage ?? throw new ArgumentNullException(nameof(serversStorage));
        }

        public string ChangePassword(string oldPassword, string newPassword)
        {
            var user = AuthG.CurrentUser;
            var connectionData = AuthG.GetConnectionData();
            if (user == null || connectionData == null)
                return Strings.Configurator.PermissionsEditor.ChangePassword.ErrorChangePass;

            try
            {
                var userAuthInfo = new AuthInfo { UserName = user.Name, Password = oldPassword ?? string.Empty };
                foreach (var serverUrls in _serversStorage.GetAllUrls())
                {
                    new ConfigProvider(serverUrls, AuthInfo.GetCurrent()).ChangeUserPassword(userAuthInfo, newPassword);
                }
            }
            catch (ConfigProviderException ex)
            {
                Logger.LogHandledException(ex, "Error changing password, user: " + user.Name);
                return ex.Message;
            }

            user.ApplyPassword(newPassword);
            AuthG.SetCurrentCredentialsAndUser(new ConnectionCredentials(connectionData.ServerIp, connectionData.ServerPort,
                connectionData.GetLoginName(), user.UserName, MD5Helper.MD5HashWithCheckEmpty(newPassword), user.UserType,
                AuthenticationMode.None), user);
            return string.Empty;
        }
    }
}
