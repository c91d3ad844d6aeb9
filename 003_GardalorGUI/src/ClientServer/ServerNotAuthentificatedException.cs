using System;

namespace Gardalor.ClientServer
{
    [Serializable]
    public class ServerNotAuthentificatedException : Exception
    {
        public ServerNotAuthentificatedException(string message)
            : base(message)
        {
        }
    }
}
