using System;

namespace Gardalor.ClientServer
{
    [Serializable]
    public class ServerConnectionsLimitReachedException : Exception
    {
        public ServerConnectionsLimitReachedException(string message)
            : base(message)
        {
        }
    }
}
