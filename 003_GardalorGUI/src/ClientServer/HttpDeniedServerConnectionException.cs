using System;

namespace Gardalor.ClientServer
{
    [Serializable]
    public class HttpDeniedServerConnectionException : ServerConnectionException
    {
        public HttpDeniedServerConnectionException(string message, int sslPort)
            : base(message)
        {
            SslPort = sslPort;
        }

        public int SslPort { get; }
    }
}
