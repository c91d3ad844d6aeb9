using System;
using Gardalor.Security;
using GUISDK.Helpers;

namespace Gardalor.GUI.Security
{
    public class SslCertificateInfoVm : BaseViewModel
    {
        public SslCertificateInfoVm(ServerSslCertificate serverSslCertificate)
        {
            if (serverSslCertificate == null)
                throw new ArgumentNullException(nameof(serverSslCertificate));

            ServerUrl = serverSslCertificate.ServerUrl;
            IssuedTo = serverSslCertificate.Subject;
            IssuedBy = serverSslCertificate.Issuer;
            Thumbprint = serverSslCertificate.Thumbprint;
            ValidFrom = serverSslCertificate.ValidFrom.ToLocalTime().ToString("g");
            ValidTo = serverSslCertificate.ValidTo.ToLocalTime().ToString("g");
            IsExpired = DateTime.UtcNow < serverSslCertificate.ValidFrom.ToUniversalTime()
                || DateTime.UtcNow > serverSslCertificate.ValidTo.ToUniversalTime();
        }

        public string ServerUrl { get; }

        public string IssuedTo { get; }

        public string IssuedBy { get; }

        public string Thumbprint { get; }

        public string ValidFrom { get; }

        public string ValidTo { get; }

        public bool IsExpired { get; }
    }
}
