using System;

namespace Gardalor.ConfigProviding
{
    [Serializable]
    public class ConfigProviderSslServConnException : ConfigProviderServConnException
    {
        public ConfigProviderSslServConnException(string message)
            : base(message)
        {
        }
    }
}
