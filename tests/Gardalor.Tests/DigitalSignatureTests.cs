using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Gardalor.Config;
using Gardalor.GUI.Common.ClientConfig;
using Gardalor.GUI.Security.DigitalSignature;
using Xunit;

namespace Gardalor.Tests
{
    public class DigitalSignatureTests
    {
        private class SigningConfig : IClientConfigsProvider
        {
            public CommonConfig CommonConfig => null;
            public bool IsProxyServers => false;
            public bool IsDigitalSignatureEnabled { get; set; }
            public string DigitalSignatureCertificateThumbprint { get; set; }
            public bool ShowSelfDiagnosticsNotifications => false;
        }

        private static X509Certificate2 CreateTestCertificate()
        {
            var rsa = new RSACryptoServiceProvider(2048);
            var builder = new Mono.Security.X509.X509CertificateBuilder(3)
            {
                SerialNumber = new byte[] { 1, 2, 3, 4 },
                IssuerName = "CN=Export Signer",
                SubjectName = "CN=Export Signer",
                SubjectPublicKey = rsa,
                NotBefore = DateTime.UtcNow.AddDays(-1),
                NotAfter = DateTime.UtcNow.AddDays(1),
                Hash = "SHA256"
            };
            var pfx = new Mono.Security.X509.PKCS12 { Password = "test" };
            pfx.AddCertificate(new Mono.Security.X509.X509Certificate(builder.Sign(rsa)));
            pfx.AddPkcs8ShroudedKeyBag(rsa);
            return new X509Certificate2(pfx.GetBytes(), "test", X509KeyStorageFlags.Exportable);
        }

        [Fact]
        public void SignedFileVerifiesAndModifiedFileIsRefused()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            try
            {
                string data = Path.Combine(folder, "cam1.mp4");
                File.WriteAllBytes(data, new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 });
                var service = new DigitalSignatureService(new SigningConfig(), null);

                using (var certificate = CreateTestCertificate())
                {
                    new FileSigner(certificate).SignFile(data, data + ".msig");
                }

                var info = service.VerifyDataFile(data);
                Assert.Contains(info.Status, new[] { DigitalSignatureStatus.Valid, DigitalSignatureStatus.UntrustedCertificate });
                Assert.Equal("Export Signer", info.CertificateCommonName);
                Assert.NotNull(info.CertificateRawData);
                Assert.Equal(data, service.VerifySignatureFile(data + ".msig").DataFilePath);

                File.WriteAllBytes(data, new byte[] { 1, 2, 3, 4, 5, 6, 7, 9 });
                Assert.Equal(DigitalSignatureStatus.InvalidHash, service.VerifyDataFile(data).Status);

                File.WriteAllBytes(data + ".msig", new byte[] { 0, 1, 2 });
                Assert.Equal(DigitalSignatureStatus.CorruptedSignature, service.VerifyDataFile(data).Status);

                File.Delete(data);
                Assert.Equal(DigitalSignatureStatus.DataFileNotFound, service.VerifySignatureFile(data + ".msig").Status);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void SigningIsSkippedWhenDisabled()
        {
            string data = Path.GetTempFileName();
            try
            {
                var service = new DigitalSignatureService(new SigningConfig { IsDigitalSignatureEnabled = false }, null);
                service.Sign(data);
                Assert.False(service.IsSigningEnabled);
                Assert.False(File.Exists(data + ".msig"));
                Assert.Equal("msig", service.DigitalSignatureFileExtension);
            }
            finally
            {
                File.Delete(data);
            }
        }
    }
}
