using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Gardalor.GUI.Security.DigitalSignature
{
    public class FileSigner
    {
        private readonly X509Certificate2 _certificate;

        public FileSigner(X509Certificate2 certificate)
        {
            _certificate = certificate ?? throw new ArgumentNullException(nameof(certificate));
        }

        public void SignFile(string dataFilePath, string signatureFilePath)
        {
            var rsa = _certificate.GetRSAPrivateKey();
            if (rsa == null)
            {
                throw new CryptographicException("The certificate has no RSA private key");
            }

            var timestamp = DateTime.UtcNow;
            var content = SignatureFile.GetSignedContent(ComputeHash(dataFilePath), timestamp);
            var signature = rsa.SignData(content, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            new SignatureFile(_certificate.RawData, timestamp, signature).Write(signatureFilePath);
        }

        public static byte[] ComputeHash(string dataFilePath)
        {
            using (var sha = SHA256.Create())
            using (var stream = File.OpenRead(dataFilePath))
            {
                return sha.ComputeHash(stream);
            }
        }
    }
}
