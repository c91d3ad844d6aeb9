using System;

namespace Gardalor.ClientServer
{
    [Serializable]
    public class AdAuthenticationFailedException : Exception
    {
        public AdAuthenticationFailedException(string message)
            : base(message)
        {
        }
    }
}
