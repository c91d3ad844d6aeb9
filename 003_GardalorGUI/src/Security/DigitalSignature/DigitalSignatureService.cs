/*
 * Signs data files with the certificate that the configuration names by thumbprint, and verifies
 * signatures. Each data file is paired with a signature file in the same folder that has the same
 * name plus .msig. Signing is skipped when the client configuration disables it, and signing
 * errors are logged and shown to the user rather than thrown. Each verification uses a new
 * SignatureVerifier. The file pickers return an empty string on cancel, which callers treat as no
 * choice.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Gardalor.GUI.Common.ClientConfig;
using GUISDK;

namespace Gardalor.GUI.Security.DigitalSignature
{
    public class DigitalSignatureService : IService, IDigitalSignatureService
    {
        private readonly IClientConfigsProvider _clientConfigsProvider;
        private readonly IUserInteractiveService _userInteractiveService;

        public DigitalSignatureService(IClientConfigsProvider clientConfigsProvider,
            IUserInteractiveService userInteractiveService)
        {
            // Only the config provider is checked for null. IsSigningEnabled and every signing
            // call depend on it.
            if (clientConfigsProvider == null)
            {
                throw new ArgumentNullException(nameof(clientConfigsProvider));
            }

            _clientConfigsProvider = clientConfigsProvider;
            _userInteractiveService = userInteractiveService;
        }

        public bool IsSigningEnabled => _clientConfigsProvider.IsDigitalSignatureEnabled;

        /// <summary>
        /// The path helpers and the open dialog write .msig literally, so changing this value alone
        /// does not change the names they produce.
        /// </summary>
        public string DigitalSignatureFileExtension => "msig";

        public void Sign(string dataFilePath, bool needExportUtility = false)
        {
            var dataFilesPaths = new List<string> { dataFilePath };
            Sign(dataFilesPaths, needExportUtility);
        }

        /// <summary>
        /// Looks up one certificate once and uses it for every file in the list. If a file fails,
        /// the files before it stay signed, the rest are not attempted and a single error is shown.
        /// </summary>
        public void Sign(List<string> dataFilesPaths, bool needExportUtility = false)
        {
            if (!IsSigningEnabled)
            {
                return;
            }

            try
            {
                using (var certificate = GetCertificate())
                {
                    // A configured thumbprint that is missing from the store is reported as
                    // certificate not found, and no file is signed.
                    if (certificate == null)
                    {
                        _userInteractiveService.ShowError(Localization.Strings.GUI.ArchiveExport.FileSigner.CertificateNotFound);
                        return;
                    }

                    var signer = new FileSigner(certificate);
                    foreach (var dataFilePath in dataFilesPaths)
                    {
                        // For D:\Export\cam1.mp4 the signature is written to
                        // D:\Export\cam1.mp4.msig.
                        var signatureFilePath = GetSignatureFilePath(dataFilePath);
                        signer.SignFile(dataFilePath, signatureFilePath);
                    }

                    if (!needExportUtility)
                    {
                        return;
                    }

                    // The player installer is copied only to the folder of the first file. With an
                    // empty list the folder stays an empty string.
                    var destinationFolderPath = string.Empty;
                    if (dataFilesPaths.Count > 0)
                    {
                        destinationFolderPath = Path.GetDirectoryName(dataFilesPaths[0]);
                    }
                    
                    ArchiveExportHelper.CopyMcPlayerInstallerToOutputFolder(destinationFolderPath);
                }
            }
            catch (Exception exc)
            {
                // Exceptions from the lookup, the signing or the copy are caught here and not
                // rethrown to the caller.
                Logger.LogError(exc, Localization.Strings.GUI.ArchiveExport.FileSigner.FileSigningError);
                _userInteractiveService.ShowError(Localization.Strings.GUI.ArchiveExport.FileSigner.FileSigningError);
            }
        }

        public DigitalSignatureInfo VerifyDataFile(string dataFilePath)
        {
            var signatureFilePath = GetSignatureFilePath(dataFilePath);
            return Verify(signatureFilePath, dataFilePath);
        }

        public DigitalSignatureInfo VerifySignatureFile(string signatureFilePath)
        {
            var dataFilePath = GetDataFilePath(signatureFilePath);
            return Verify(signatureFilePath, dataFilePath);
        }

        /// <summary>
        /// Paths are passed on unchanged, including empty ones from the path helpers.
        /// </summary>
        public DigitalSignatureInfo Verify(string signatureFilePath, string dataFilePath)
        {
            var signatureVerifier = new SignatureVerifier();
            return signatureVerifier.Verify(signatureFilePath, dataFilePath);
        }

        public string SelectSignatureFile()
        {
            var openFileDialog = new Microsoft.Win32.OpenFileDialog
            {
                Title = Localization.Strings.MacroscopPlayer.SignatureVerifier.SignatureFileSelectionDialogTitle,
                DefaultExt = "msig",
                Filter = Localization.Strings.MacroscopPlayer.SignatureVerifier.SignatureFileTypeName +
                    "|*.msig",
                CheckFileExists = true,
                Multiselect = false
            };
            
            return GetFileNameFromDialog(openFileDialog);
        }

        public string SelectDataFile()
        {
            var openFileDialog = new Microsoft.Win32.OpenFileDialog
            {
                Title = Localization.Strings.MacroscopPlayer.SignatureVerifier.DataFileSelectionDialogTitle,
                Multiselect = false,
                CheckFileExists = true
            };

            return GetFileNameFromDialog(openFileDialog);
        }

        /// <summary>
        /// ShowDialog returns false or null when the dialog is not confirmed. Both become an empty
        /// string, so callers test the result with IsNullOrEmpty.
        /// </summary>
        private string GetFileNameFromDialog(Microsoft.Win32.OpenFileDialog dialog)
        {
            bool? dialogResult = dialog.ShowDialog();
            if (dialogResult != true)
            {
                return string.Empty;
            }

            return dialog.FileName;
        }

        /// <summary>
        /// Null or blank paths give an empty string, and so do paths with no parent folder, such as
        /// a drive root. Directory.GetParent resolves a relative path against the current
        /// directory, so the result carries a full folder path.
        /// </summary>
        private string GetSignatureFilePath(string dataFilePath)
        {
            if (string.IsNullOrWhiteSpace(dataFilePath))
            {
                return string.Empty;
            }

            var fileDirectory = Directory.GetParent(dataFilePath);
            if (fileDirectory == null)
            {
                return string.Empty;
            }

            var fileName = Path.GetFileName(dataFilePath);
            return Path.Combine(fileDirectory.FullName, fileName + ".msig");
        }

        /// <summary>
        /// Reverses GetSignatureFilePath: D:\Export\cam1.mp4.msig gives D:\Export\cam1.mp4. The
        /// extension test ignores case, so .MSIG is accepted too. Any other extension gives an
        /// empty string.
        /// </summary>
        private string GetDataFilePath(string signatureFilePath)
        {
            if (string.IsNullOrWhiteSpace(signatureFilePath))
            {
                return string.Empty;
            }

            if (!Path.GetExtension(signatureFilePath).Equals(".msig",
                StringComparison.OrdinalIgnoreCase))
            {
                return string.Empty;
            }

            var fileDirectory = Directory.GetParent(signatureFilePath);
            if (fileDirectory == null)
            {
                return string.Empty;
            }

            string fileName = Path.GetFileNameWithoutExtension(signatureFilePath);
            return Path.Combine(fileDirectory.FullName, fileName);
        }

        /// <summary>
        /// Returns null when the configured thumbprint is not in the store. The caller disposes the
        /// returned certificate.
        /// </summary>
        private X509Certificate2 GetCertificate()
        {
            var store = new CertificateStoreClient(
                DigitalSignatureConstants.CertificateStoreName,
                DigitalSignatureConstants.CertificateStoreLocation);

            var signingCertificateThumbprint = _clientConfigsProvider.DigitalSignatureCertificateThumbprint;
            var certificate = store.FindCertificateByThumbprint(signingCertificateThumbprint);

            return certificate;
        }
    }
}
