using System;
using Gardalor.Config;

namespace Gardalor.ConfigProviding
{
    [Serializable]
    public class ConfigProviderProductTypeException : ConfigProviderException
    {
        public ConfigProviderProductTypeException(string message)
            : base(message)
        {
        }
    }
}
