using System;
using Gardalor.Config;

namespace Gardalor
{
    public class UserAuthenticationService : IUserAuthenticationService
    {
        private readonly object _locker = new object();
        private ConnectionData _connectionData = new ConnectionData();

        public User CurrentUser
        {
            get
            {
                lock (_locker)
                {
                    return _connectionData.User;
                }
            }
        }

        public AuthenticationMode AuthenticationMode { get; private set; }

        public ConnectionData GetCurrentConnectionData()
        {
            lock (_locker)
            {
                return _connectionData;
            }
        }

        public void SetAuthenticated(ConnectionData connectionData, AuthenticationMode authenticationMode)
        {
            if (connectionData == null)
                throw new ArgumentNullException(nameof(connectionData));

            lock (_locker)
            {
                _connectionData = connectionData;
                AuthenticationMode = authenticationMode;
            }
        }
    }
}
