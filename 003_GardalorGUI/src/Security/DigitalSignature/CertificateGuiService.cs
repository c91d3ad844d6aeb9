/*
 * Gives the GUI access to certificates in the store named by DigitalSignatureConstants. It can
 * pick one for signing, check that a thumbprint is present, read a certificate's common name and
 * show it in the system certificate dialog. Lookups by thumbprint use the single
 * CertificateStoreClient made in the constructor, while selection opens its own X509Store. Each
 * certificate obtained is disposed when its call ends, and each dialog is owned by the active
 * window.
 */
using System.Security.Cryptography.X509Certificates;
using GUISDK;
using GUISDK.Helpers;

namespace Gardalor.GUI.Security.DigitalSignature
{
    public class CertificateGuiService : ICertificateGuiService
    {
        private readonly IUserInteractiveService _userInteractiveService;
        private readonly CertificateStoreClient _certStoreClient;

        public CertificateGuiService(IUserInteractiveService userInteractiveService)
        {
            _userInteractiveService = userInteractiveService;
            _certStoreClient = new CertificateStoreClient(
                DigitalSignatureConstants.CertificateStoreName,
                DigitalSignatureConstants.CertificateStoreLocation);
        }

        /// <summary>
        /// Returns the thumbprint of the one certificate the user picks. It returns null when the
        /// dialog is cancelled or when the chosen certificate has no private key. Only the second
        /// case shows an error, because signing needs the private key.
        /// </summary>
        public string SelectCertificateThumbprint()
        {
            using (var certStore = new X509Store(
                DigitalSignatureConstants.CertificateStoreName,
                DigitalSignatureConstants.CertificateStoreLocation))
            {
                // OpenExistingOnly also gives read-only access, since the read-only flag is zero.
                // Open throws if the store does not exist.
                certStore.Open(OpenFlags.OpenExistingOnly);
                var hwndMain = AncestorHelper.FindActiveWindowHandle();

                var selectedCertificates = X509Certificate2UI.
                    SelectFromCollection(
                        certStore.Certificates,
                        Localization.Strings.Common.ExportedFilesSigning.CertificateSelectorTitle,
                        Localization.Strings.Common.ExportedFilesSigning.CertificateSelectorMessage,
                        X509SelectionFlag.SingleSelection,
                        hwndMain);

                if (selectedCertificates.Count == 0)
                {
                    return null;
                }

                var selectedCertificate = selectedCertificates[0];
                if (!selectedCertificate.HasPrivateKey)
                {
                    _userInteractiveService.ShowError(Localization.Strings.GUI.DigitalSignature.CertificatePrivateKeyNotFound);
                    return null;
                }

                return selectedCertificate.Thumbprint;
            }
        }

        /// <summary>
        /// A null or empty thumbprint returns false without a store lookup.
        /// </summary>
        public bool IsCertificateStored(string certificateThumbprint)
        {
            if (string.IsNullOrEmpty(certificateThumbprint))
            {
                return false;
            }

            using (var certificate = _certStoreClient.
                FindCertificateByThumbprint(certificateThumbprint))
            {
                return certificate != null;
            }
        }

        /// <summary>
        /// Returns an empty string when the thumbprint is not found or the subject has no CN entry.
        /// </summary>
        public string GetCertificateCommonName(string certificateThumbprint)
        {
            using (var certificate = _certStoreClient.
                FindCertificateByThumbprint(certificateThumbprint))
            {
                if (certificate == null)
                {
                    return string.Empty;
                }

                var certificateSubject = new CertificateSubject(certificate);
                return certificateSubject.CommonName;
            }
        }

        public void DisplayCertificate(string certificateThumbprint)
        {
            using (var certificate = _certStoreClient.
                FindCertificateByThumbprint(certificateThumbprint))
            {
                if (certificate == null)
                {
                    return;
                }

                DisplayCertificate(certificate);
            }
        }

        /// <summary>
        /// Builds the certificate from encoded bytes, such as those in a signature result, instead
        /// of from the store. This lets a certificate that the local store lacks still be shown.
        /// </summary>
        public void DisplayCertificate(byte[] certificateRawData)
        {
            using (var certificate = new X509Certificate2(certificateRawData))
            {
                DisplayCertificate(certificate);
            }
        }

        private void DisplayCertificate(X509Certificate2 certificate)
        {
            var hwndMain = AncestorHelper.FindActiveWindowHandle();
            X509Certificate2UI.DisplayCertificate(certificate, hwndMain);
        }
    }
}
