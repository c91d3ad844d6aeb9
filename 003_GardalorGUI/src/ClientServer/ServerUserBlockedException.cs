using System;

namespace Gardalor.ClientServer
{
    [Serializable]
    public class ServerUserBlockedException : Exception
    {
        public ServerUserBlockedException(string message)
            : base(message)
        {
        }
    }
}
