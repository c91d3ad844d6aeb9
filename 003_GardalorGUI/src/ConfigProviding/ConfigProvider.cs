using System;
using Gardalor.ClientServer;
using Gardalor.Config;

namespace Gardalor.ConfigProviding
{
    public class ConfigProvider
    {
        private readonly ServerUrls _serverUrls;
        private readonly AuthInfo _authInfo;

        public ConfigProvider(ServerUrls serverUrls, AuthInfo authInfo)
        {
            _serverUrls = serverUrls ?? throw new ArgumentNullException(nameof(serverUrls));
            _authInfo = authInfo;
        }

        public void ChangeUserPassword(AuthInfo userAuthInfo, string newPassword)
        {
            object result;
            try
            {
                result = new ChangeUserPasswordRequest(_serverUrls, _authInfo, userAuthInfo, newPassword).Execute();
            }
            catch (ConfigProviderException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ConfigProviderServConnException(ex.Message);
            }

            if (result is bool changed && !changed)
                throw new ConfigProviderException($"The server {_serverUrls} did not change the password of {userAuthInfo?.UserName}.");
        }
    }
}
