using System.Security.Cryptography.X509Certificates;

namespace Gardalor.GUI.Security.DigitalSignature
{
    public static class DigitalSignatureConstants
    {
        public const StoreName CertificateStoreName = StoreName.My;

        public const StoreLocation CertificateStoreLocation = StoreLocation.CurrentUser;
    }
}
