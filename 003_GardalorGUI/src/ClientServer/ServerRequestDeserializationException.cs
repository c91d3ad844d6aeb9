using System;

namespace Gardalor.ClientServer
{
    [Serializable]
    public class ServerRequestDeserializationException : Exception
    {
        public ServerRequestDeserializationException(string message)
            : base(message)
        {
        }
    }
}
