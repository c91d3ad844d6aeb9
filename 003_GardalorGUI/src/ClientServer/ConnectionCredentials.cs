namespace Gardalor.ClientServer
{
    public class ConnectionCredentials
    {
        private readonly AuthInfo _user;

        public ConnectionCredentials(string serverIp, int serverPort, string loginName, string userName, string passHash,
            UserType userType, AuthenticationMode authenticationMode)
        {
            ServerIp = serverIp;
            ServerPort = serverPort;
            LoginName = loginName;
            AuthenticationMode = authenticationMode;
            _user = new AuthInfo { UserName = userName, Password = passHash, UserType = userType };
        }

        public string ServerIp { get; }

        public int ServerPort { get; }

        public string LoginName { get; }

        public AuthenticationMode AuthenticationMode { get; }

        public string GetLoginName()
        {
            return LoginName;
        }

        public AuthInfo GetUser()
        {
            return _user;
        }
    }
}
