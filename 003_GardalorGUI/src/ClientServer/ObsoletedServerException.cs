using System;

namespace Gardalor.ClientServer
{
    [Serializable]
    public class ObsoletedServerException : Exception
    {
        public ObsoletedServerException(string message)
            : base(message)
        {
        }
    }
}
