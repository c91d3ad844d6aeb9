using System;

namespace Gardalor.ClientServer
{
    [Serializable]
    public class ServerRequestErrorException : Exception
    {
        public ServerRequestErrorException(string message)
            : base(message)
        {
        }
    }
}
