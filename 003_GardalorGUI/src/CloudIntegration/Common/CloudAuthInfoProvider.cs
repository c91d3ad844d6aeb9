using Gardalor.ClientServer;

namespace Gardalor.CloudIntegration.Common
{
    public static class CloudAuthInfoProvider
    {
        private static readonly object Locker = new object();
        private static AuthInfo _cloudDataAuthInfo;

        public static AuthInfo CloudDataAuthInfo
        {
            get
            {
                lock (Locker)
                {
                    return _cloudDataAuthInfo;
                }
            }
        }

        public static void PasswordForCloudData(ClientConnectionCredentialsBase credentials)
        {
            var authInfo = (credentials as Credentials)?.GetAuthInfo();
            lock (Locker)
            {
                _cloudDataAuthInfo = authInfo == null
                    ? null
                    : new AuthInfo { UserName = authInfo.UserName, Password = authInfo.Password, UserType = authInfo.UserType };
            }
        }
    }
}
