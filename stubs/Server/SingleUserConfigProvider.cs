// Stand-in for the server's client library: fetches the configuration as one user sees it from
// the in-process server, after checking the user's name and password hash and that the user is not blocked.
using Gardalor.ClientServer;
using Gardalor.ClientServer.ClientLib;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Localization;

namespace Server
{
    internal class SingleUserConfigProvider : ISingleUserConfigProvider
    {
        private readonly ServerConfiguration _configuration;
        private readonly ServerUrls _serverUrls;
        private readonly AuthInfo _authInfo;

        public SingleUserConfigProvider(ServerConfiguration configuration, ServerUrls serverUrls, AuthInfo authInfo)
        {
            _configuration = configuration;
            _serverUrls = serverUrls;
            _authInfo = authInfo;
        }

        public CommonConfig GetSingleUserConfig(ClientsConfigPriority priority)
        {
            SecServer server = _configuration.FindServer(_serverUrls)
                ?? throw new ConfigProviderServConnException($"No server answers at {_serverUrls}.");
            SslCertificateServer.CheckAccepted(server, _serverUrls, message => new ConfigProviderSslServConnException(message));

            User user = _configuration.FindUser(_authInfo);
            if (user == null)
                throw new ConfigProviderException(Strings.Common.MsgWrongAuthentificate);
            if (user.IsBlocked)
                throw new ConfigProviderUserBlockedException(Strings.ConfigStorage.Errors.UserBlocked);

            return _configuration.GetUserConfig(user);
        }
    }
}
