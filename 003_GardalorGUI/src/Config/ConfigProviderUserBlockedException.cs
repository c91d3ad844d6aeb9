using System;

namespace Gardalor.Config
{
    [Serializable]
    public class ConfigProviderUserBlockedException : ConfigProviderException
    {
        public ConfigProviderUserBlockedException(string message)
            : base(message)
        {
        }
    }
}
