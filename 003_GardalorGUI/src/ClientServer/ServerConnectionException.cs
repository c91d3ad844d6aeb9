using System;

namespace Gardalor.ClientServer
{
    [Serializable]
    public class ServerConnectionException : Exception
    {
        public ServerConnectionException(string message)
            : base(message)
        {
        }
    }
}
