using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Gardalor.GUI.Security.DigitalSignature
{
    public class SignatureVerifier
    {
        public DigitalSignatureInfo Verify(string signatureFilePath, string dataFilePath)
        {
            if (string.IsNullOrEmpty(dataFilePath) || !File.Exists(dataFilePath))
            {
                return new DigitalSignatureInfo(DigitalSignatureStatus.DataFileNotFound, signatureFilePath, dataFilePath);
            }

            SignatureFile signatureFile;
            X509Certificate2 certificate;
            try
            {
                signatureFile = SignatureFile.Read(signatureFilePath);
                certificate = new X509Certificate2(signatureFile.CertificateRawData);
            }
            catch (Exception)
            {
                return new DigitalSignatureInfo(DigitalSignatureStatus.CorruptedSignature, signatureFilePath, dataFilePath);
            }

            using (certificate)
            {
                var status = GetStatus(signatureFile, certificate, dataFilePath);
                var commonName = new CertificateSubject(certificate).CommonName;
                return new DigitalSignatureInfo(status, signatureFilePath, dataFilePath,
                    signatureFile.CertificateRawData, signatureFile.TimestampUtc.ToLocalTime(), commonName);
            }
        }

        private static DigitalSignatureStatus GetStatus(SignatureFile signatureFile, X509Certificate2 certificate, string dataFilePath)
        {
            var rsa = certificate.GetRSAPublicKey();
            if (rsa == null)
            {
                return DigitalSignatureStatus.CorruptedSignature;
            }

            var content = SignatureFile.GetSignedContent(FileSigner.ComputeHash(dataFilePath), signatureFile.TimestampUtc);
            if (!rsa.VerifyData(content, signatureFile.Signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1))
            {
                return DigitalSignatureStatus.InvalidHash;
            }

            return IsTrusted(certificate) ? DigitalSignatureStatus.Valid : DigitalSignatureStatus.UntrustedCertificate;
        }

        private static bool IsTrusted(X509Certificate2 certificate)
        {
            var storeClient = new CertificateStoreClient(
                DigitalSignatureConstants.CertificateStoreName,
                DigitalSignatureConstants.CertificateStoreLocation);
            using (var stored = storeClient.FindCertificateByThumbprint(certificate.Thumbprint))
            {
                if (stored != null)
                {
                    return true;
                }
            }

            try
            {
                using (var chain = new X509Chain())
                {
                    chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                    return chain.Build(certificate);
                }
            }
            catch (CryptographicException)
            {
                return false;
            }
        }
    }
}
