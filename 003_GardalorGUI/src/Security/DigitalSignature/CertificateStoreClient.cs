using System;
using System.Security.Cryptography.X509Certificates;

namespace Gardalor.GUI.Security.DigitalSignature
{
    public class CertificateStoreClient
    {
        private readonly StoreName _storeName;
        private readonly StoreLocation _storeLocation;

        public CertificateStoreClient(StoreName storeName, StoreLocation storeLocation)
        {
            _storeName = storeName;
            _storeLocation = storeLocation;
        }

        public X509Certificate2 FindCertificateByThumbprint(string thumbprint)
        {
            if (string.IsNullOrWhiteSpace(thumbprint))
            {
                return null;
            }

            using (var store = new X509Store(_storeName, _storeLocation))
            {
                try
                {
                    store.Open(OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly);
                }
                catch (Exception)
                {
                    return null;
                }

                var found = store.Certificates.Find(X509FindType.FindByThumbprint, thumbprint.Replace(" ", string.Empty), false);
                return found.Count > 0 ? new X509Certificate2(found[0]) : null;
            }
        }
    }
}
