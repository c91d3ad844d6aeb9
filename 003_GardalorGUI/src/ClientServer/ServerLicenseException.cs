using System;

namespace Gardalor.ClientServer
{
    [Serializable]
    public class ServerLicenseException : Exception
    {
        public ServerLicenseException(string message)
            : base(message)
        {
        }
    }
}
