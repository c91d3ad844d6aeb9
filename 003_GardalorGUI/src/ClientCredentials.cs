using Macroscop;

namespace Gardalor.GUI
{
    public class ClientCredentials : AuthorizationParams
    {
        public ClientCredentials(string serverName, string userName)
        {
            ServerName = serverName;
            UserName = userName;
        }

        public string ServerName { get; }

        public string UserName { get; }
    }
}
