using System;
using Gardalor.Config;

namespace Gardalor.ConfigProviding
{
    [Serializable]
    public class ConfigProviderServConnException : ConfigProviderException
    {
        public ConfigProviderServConnException(string message)
            : base(message)
        {
        }
    }
}
