using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Linq;
using Gardalor.Common;
using Gardalor.Config;
using Gardalor.GUI;
using Gardalor.GUI.Common.ClientConfig;
using Gardalor.GUI.Security.DigitalSignature;
using Server;
using Xunit;

namespace Gardalor.Tests
{
    [Collection(ServerStandInTests.Collection)]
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

        private class RecordingSignatureViewer : IDigitalSignatureViewer
        {
            public DigitalSignatureInfo Viewed;

            public void View(DigitalSignatureInfo signatureInfo) => Viewed = signatureInfo;

            public void View(string signatureFilePath) => throw new NotSupportedException();

            public void View() => throw new NotSupportedException();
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
            var certificate = new X509Certificate2(pfx.GetBytes(), "test", X509KeyStorageFlags.Exportable);
            // Mono's PKCS#12 import now and then drops a generated key: make another one.
            return certificate.HasPrivateKey ? certificate : CreateTestCertificate();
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
        public void ModifiedSignedFileShowsThatItWasModifiedInTheCellAndTheSignaturePanel()
        {
            string data = Path.GetTempFileName();
            try
            {
                using (var certificate = CreateTestCertificate())
                {
                    new FileSigner(certificate).SignFile(data, data + ".msig");
                }
                File.WriteAllBytes(data, new byte[] { 1 });
                DigitalSignatureInfo info = new DigitalSignatureService(new SigningConfig(), null).VerifyDataFile(data);
                var cell = new DigitalSignatureStatusPanelVm();
                cell.Initialize(info, null);
                var panel = new SignatureInfoPanelVm(null, null, null);
                panel.SetSignatureInfo(info);

                Assert.Equal("The file was modified after it was signed.", cell.Status.GetLocalizedDescription());
                Assert.Equal(cell.Status, panel.SignatureStatus);
            }
            finally
            {
                File.Delete(data);
                File.Delete(data + ".msig");
            }
        }

        [Fact]
        public void SignedArchiveRecordOpensTheViewersVerificationValidAndInvalidOnceTheArchiveIsModified()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            try
            {
                foreach (string file in new[] { "Entrance.mjpeg", "GroundFloor.png", "ServerRoom.wav" })
                {
                    File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(folder, file));
                }
                XDocument configuration = XDocument.Load(ServerStandInTests.ConfigurationPath);
                configuration.Root.Element("Archive").Element("Record").SetAttributeValue("signature", "Entrance.msig");
                configuration.Save(Path.Combine(folder, "ServerConfiguration.xml"));
                string frames = Path.Combine(folder, "Entrance.mjpeg");

                using (var certificate = CreateTestCertificate())
                using (var trusted = new X509Certificate2(certificate.RawData))
                using (var store = new X509Store(DigitalSignatureConstants.CertificateStoreName, DigitalSignatureConstants.CertificateStoreLocation))
                {
                    new FileSigner(certificate).SignFile(frames, Path.Combine(folder, "Entrance.msig"));
                    store.Open(OpenFlags.ReadWrite);
                    store.Add(trusted);
                    try
                    {
                        var server = new ServerStandIn(Path.Combine(folder, "ServerConfiguration.xml"), new UserAuthenticationService());
                        Assert.Equal(DigitalSignatureStatus.Valid, OpenSignatureViewer(server).Status);

                        using (var stream = File.OpenWrite(frames))
                        {
                            stream.WriteByte(0);
                        }
                        Assert.Equal(DigitalSignatureStatus.InvalidHash, OpenSignatureViewer(server).Status);
                        Assert.Null(server.ArchiveDigitalSignatureProvider.FindSignatureForChannel(Guid.Parse("4a9f0377-5231-4493-b9d1-10dc77e4dcd1")));
                    }
                    finally
                    {
                        store.Remove(trusted);
                    }
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        private static DigitalSignatureInfo OpenSignatureViewer(ServerStandIn server)
        {
            var viewer = new RecordingSignatureViewer();
            var panel = new DigitalSignatureStatusPanelVm();
            panel.Initialize(server.ArchiveDigitalSignatureProvider.FindSignatureForChannel(Guid.Parse("04456930-cb02-4b12-9e0f-7f15c7b89d8e")), viewer);
            Assert.True(panel.IsSigned);
            panel.ViewSignatureCommand.Execute(null);
            return viewer.Viewed;
        }

        private class DataFilePickingService : IDigitalSignatureService
        {
            private readonly DigitalSignatureService _service = new DigitalSignatureService(new SigningConfig(), null);
            public string PickedDataFile;

            public void Sign(string dataFilePath, bool needExportUtility = false) => _service.Sign(dataFilePath, needExportUtility);
            public void Sign(System.Collections.Generic.List<string> dataFilesPaths, bool needExportUtility = false) => _service.Sign(dataFilesPaths, needExportUtility);
            public DigitalSignatureInfo VerifyDataFile(string dataFilePath) => _service.VerifyDataFile(dataFilePath);
            public DigitalSignatureInfo VerifySignatureFile(string signatureFilePath) => _service.VerifySignatureFile(signatureFilePath);
            public DigitalSignatureInfo Verify(string signatureFilePath, string dataFilePath) => _service.Verify(signatureFilePath, dataFilePath);
            public string SelectSignatureFile() => throw new NotSupportedException();
            public string SelectDataFile() => PickedDataFile;
            public bool IsSigningEnabled => _service.IsSigningEnabled;
            public string DigitalSignatureFileExtension => _service.DigitalSignatureFileExtension;
        }

        [Fact]
        public void SignaturePanelGivenAResultVerifiesItsSignatureAgainstTheDataFileTheUserPicks()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            try
            {
                string data = Path.Combine(folder, "cam1.mp4");
                string moved = Path.Combine(folder, "copy.mp4");
                File.WriteAllBytes(data, new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 });
                using (var certificate = CreateTestCertificate())
                {
                    new FileSigner(certificate).SignFile(data, data + ".msig");
                }
                File.Move(data, moved);
                var service = new DataFilePickingService { PickedDataFile = moved };
                DigitalSignatureInfo info = service.VerifySignatureFile(data + ".msig");
                Assert.Equal(DigitalSignatureStatus.DataFileNotFound, info.Status);

                var panel = new SignatureInfoPanelVm(null, service, null);
                panel.SetSignatureInfo(info);
                panel.OpenDataFileCommand.Execute(null);

                Assert.Contains(panel.SignatureStatus, new[] { DigitalSignatureStatus.Valid, DigitalSignatureStatus.UntrustedCertificate });
                Assert.Equal("Export Signer", panel.AuthorName);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void SignaturePanelShowsNoSignerOfTheEarlierFileWhenTheNextSignatureIsCorrupted()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            try
            {
                string data = Path.Combine(folder, "cam1.mp4");
                string other = Path.Combine(folder, "cam2.mp4");
                File.WriteAllBytes(data, new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 });
                File.WriteAllBytes(other, new byte[] { 1, 2, 3 });
                File.WriteAllBytes(other + ".msig", new byte[] { 0, 1, 2 });
                using (var certificate = CreateTestCertificate())
                {
                    new FileSigner(certificate).SignFile(data, data + ".msig");
                }
                var panel = new SignatureInfoPanelVm(null, new DigitalSignatureService(new SigningConfig(), null), null);

                panel.OpenSignatureFile(data + ".msig");
                Assert.Equal("Export Signer", panel.SignatureInfoItems[2].Value);

                panel.OpenSignatureFile(other + ".msig");
                Assert.Equal(DigitalSignatureStatus.CorruptedSignature, panel.SignatureStatus);
                Assert.Equal("cam2.mp4.msig", panel.SignatureInfoItems[0].Value);
                Assert.True(string.IsNullOrEmpty(panel.SignatureInfoItems[2].Value));
                Assert.True(string.IsNullOrEmpty(panel.SignatureInfoItems[3].Value));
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
