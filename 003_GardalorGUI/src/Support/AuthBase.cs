using System;
using Gardalor.ClientServer;
using Gardalor.Config;

namespace Gardalor.Support
{
    [Serializable]
    public class AuthBase
    {
        private static readonly object Locker = new object();
        private static UserAuthenticationService _userAuthenticationService;

        public static User CurrentUser => GetService()?.CurrentUser;

        public static void Initialize(UserAuthenticationService userAuthenticationService)
        {
            lock (Locker)
            {
                _userAuthenticationService = userAuthenticationService ?? throw new ArgumentNullException(nameof(userAuthenticationService));
            }
        }

        public static ConnectionData GetConnectionData()
        {
            return GetService()?.GetCurrentConnectionData();
        }

        public static void SetCurrentCredentialsAndUser(ConnectionCredentials connectionCredentials, User user)
        {
            if (connectionCredentials == null)
                throw new ArgumentNullException(nameof(connectionCredentials));

            var service = GetService() ?? throw new InvalidOperationException("No user authentication service is initialized.");
            service.SetAuthenticated(new ConnectionData
            {
                ServerIp = connectionCredentials.ServerIp,
                ServerPort = connectionCredentials.ServerPort,
                User = user,
                PassHash = connectionCredentials.GetUser().Password
            }, connectionCredentials.AuthenticationMode);
        }

        public static AuthenticationMode GetAuthenticationMode()
        {
            return GetService()?.AuthenticationMode ?? AuthenticationMode.None;
        }

        private static UserAuthenticationService GetService()
        {
            lock (Locker)
            {
                return _userAuthenticationService;
            }
        }
    }
}
