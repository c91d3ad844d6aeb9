using System;

namespace Gardalor.Config
{
    [Serializable]
    public class ConfigProviderException : Exception
    {
        public ConfigProviderException(string message)
            : base(message)
        {
        }
    }
}
