using System.Collections.Generic;
using Macroscop;

namespace Gardalor.GUI
{
    public class ConnectionParameters : AuthorizationParams
    {
        public ConnectionParameters(string serverName)
            : this(serverName, null)
        {
        }

        public ConnectionParameters(string serverName, string serverUrls)
        {
            ServerName = serverName;
            ServerUrls = serverUrls;
        }

        public string ServerName { get; }

        public string ServerUrls { get; }
    }
}
