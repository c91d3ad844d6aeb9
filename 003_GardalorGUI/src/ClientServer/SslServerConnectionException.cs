using System;

namespace Gardalor.ClientServer
{
    [Serializable]
    public class SslServerConnectionException : ServerConnectionException
    {
        public SslServerConnectionException(string message)
            : base(message)
        {
        }
    }
}
