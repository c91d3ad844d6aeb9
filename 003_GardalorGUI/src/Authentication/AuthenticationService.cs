using System;
using Gardalor.ClientServer;
using Gardalor.ClientServer.ClientLib;
using Gardalor.Config;
using Gardalor.Network;
using Gardalor.Util;
using GUISDK;
using Macroscop;

namespace Gardalor.GUI.Authentication
{
    public class AuthenticationService : IAuthenticationService
    {
        private readonly AuthHistoryController _authHistoryController;

        public AuthenticationService(AuthHistoryController authHistoryController)
        {
            _authHistoryController = authHistoryController ?? throw new ArgumentNullException(nameof(authHistoryController));
        }

        public bool IsReloginAvailable => true;

        public UserCredentials Credentials { get; private set; }

        public bool Authenticate(AuthorizationChecker authorizationChecker, AuthorizationParams authorizationParams)
        {
            var connectionParameters = authorizationParams as ConnectionParameters;
            var clientCredentials = authorizationParams as ClientCredentials;
            var startupInfo = ClientContext.StartupInfo;
            var serverUrls = clientCredentials != null
                ? NetworkAddressHelper.GetServerAddress(startupInfo.Host, startupInfo.Port, startupInfo.Protocol)
                : connectionParameters?.ServerUrls;
            var serverInfoVm = new ServerInfoVm(_authHistoryController, null);

            try
            {
                if (!string.IsNullOrEmpty(serverUrls))
                {
                    var serverUrl = new ServerUrls(serverUrls).Urls[0];
                    serverInfoVm.UseSafeConnection = UrlHelper.GetNetworkProtocolFromUrl(serverUrl) == NetworkProtocol.Encrypted;
                    serverInfoVm.CurrentServerUrl = serverUrl;
                }
                else
                {
                    serverInfoVm.SetFirstServer(ComboboxType.HistoryServerUrl);
                }

                var window = new AuthenticationWindow(serverInfoVm, connectionParameters?.ServerName ?? clientCredentials?.ServerName,
                    credentials => TryAuthorize(authorizationChecker, credentials));
                window.UserName = clientCredentials?.UserName ?? Credentials?.GetAuthInfo().UserName;

                if (window.ShowDialog() != true || window.Credentials == null)
                    return false;

                Credentials = window.Credentials;
                serverInfoVm.AddToHistory(new ServerUrlWithInfo(serverInfoVm.ServerUrl, string.Empty));
                return true;
            }
            finally
            {
                serverInfoVm.Dispose();
            }
        }

        internal static bool TryAuthorize(AuthorizationChecker authorizationChecker, UserCredentials credentials)
        {
            if (string.IsNullOrEmpty(credentials.Host) || credentials.Port == 0 || string.IsNullOrEmpty(credentials.GetAuthInfo().UserName))
                return false;

            if (authorizationChecker is IClientLaunchAuthenticator launchAuthenticator)
                return launchAuthenticator.TryAuthorize(credentials);

            var serviceLocator = ServiceLocator.GetInstance();
            try
            {
                serviceLocator.GetService<IClientLibServicesFabric>()
                    .CreateSingleUserConfigProvider(new ServerUrls(credentials.GetServerUrls()), credentials.GetAuthInfo())
                    .GetSingleUserConfig(ClientsConfigPriority.NetworkHighLocalLow);
                return true;
            }
            catch (ConfigProviderException ex)
            {
                serviceLocator.GetService<IUserInteractiveService>().ShowInfo(ex.Message);
                return false;
            }
        }
    }
}
