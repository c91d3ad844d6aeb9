using System;

namespace Gardalor.Security
{
    [Serializable]
    [GardalorSerializable]
    public class ServerSslCertificate
    {
        public string ServerUrl { get; set; }

        public string Subject { get; set; }

        public string Issuer { get; set; }

        public string Thumbprint { get; set; }

        public DateTime ValidFrom { get; set; }

        public DateTime ValidTo { get; set; }
    }
}
