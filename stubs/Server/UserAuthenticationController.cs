// Stand-in for the server's client library: keeps the user the server authenticated and hands it
// to the client's authentication service, so the whole client sees one current user. The
// credentials saved on a change of user are the startup info the client reloads with.
using System;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.GUI;
using Gardalor.RealTimeFrameProviding;
using Localization;

namespace Server
{
    internal class UserAuthenticationController : IUserAuthenticationController
    {
        private readonly ServerConfiguration _configuration;
        private readonly ICommonConfigReader _commonConfigReader;
        private readonly UserAuthenticationService _userAuthenticationService;
        private UserCredentials _userCredentials;

        public UserAuthenticationController(ServerConfiguration configuration, ICommonConfigReader commonConfigReader,
            UserAuthenticationService userAuthenticationService)
        {
            _configuration = configuration;
            _commonConfigReader = commonConfigReader;
            _userAuthenticationService = userAuthenticationService ?? throw new ArgumentNullException(nameof(userAuthenticationService));
        }

        public User CurrentUser => _userAuthenticationService.CurrentUser;

        public void SetAuthenticationModeAndReload(AuthenticationMode authenticationMode)
        {
            _userAuthenticationService.SetAuthenticated(_userAuthenticationService.GetCurrentConnectionData(), authenticationMode);
        }

        /// <summary>
        /// Authenticates the credentials against the server and makes their user the current one,
        /// taken from the configuration the client holds when it lists that user.
        /// </summary>
        public void SaveUserPreferencesSettings(Credentials credentials)
        {
            AuthInfo authInfo = credentials.GetAuthInfo();
            User user = _configuration.FindUser(authInfo);
            if (user == null)
                throw new ServerNotAuthentificatedException(Strings.Common.MsgWrongAuthentificate);

            CommonConfig clientConfig = _commonConfigReader.ConfigExists ? _commonConfigReader.GetCommonConfig() : null;
            User clientUser = clientConfig?.Users.Find(u => u.Id == user.Id) ?? _configuration.GetUserConfig(user).Users[0];

            _userCredentials = new UserCredentials(credentials.Host, credentials.Port, credentials.GetConnectionProtocol(),
                authInfo.UserName, authInfo.Password, authInfo.UserType, credentials.GetAuthenticationMode());
            _userAuthenticationService.SetAuthenticated(new ConnectionData
            {
                ServerIp = credentials.Host,
                ServerPort = credentials.Port,
                User = clientUser,
                PassHash = authInfo.Password
            }, credentials.GetAuthenticationMode());
        }

        public void RegisterViewerConnection(Guid userId, string clientIp, string hostName, string domainName, string clientType)
        {
            if (CurrentUser?.Id != userId)
                throw new ServerNotAuthentificatedException(Strings.Common.MsgWrongAuthentificate);

            Logger.Get("Server").LogInfo($"Viewer connection of {CurrentUser.Name} from {hostName} ({clientIp}) {domainName}: {clientType}.");
        }

        public UserCredentials GetUserCredentials()
        {
            return _userCredentials;
        }

        public void SaveCredentials(UserCredentials credentials)
        {
            SaveUserPreferencesSettings(credentials);
            AuthInfo authInfo = credentials.GetAuthInfo();
            ClientContext.StartupInfo = new StartupInfo(new CommandLineArgs
            {
                ServerIp = credentials.Host,
                ServerPort = credentials.Port,
                ServerSslPort = credentials.Port,
                UserConnectionProtocol = credentials.GetConnectionProtocol(),
                UserName = authInfo.UserName,
                PassHash = authInfo.Password,
                UserType = authInfo.UserType
            });
        }

        public EventInitiator GetInitiator()
        {
            return new EventInitiator();
        }
    }
}
