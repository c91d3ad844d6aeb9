using System;
using System.IO;
using System.Xml.Linq;
using Gardalor.ClientServer;
using Gardalor.GUI.AutoUpdate;
using Gardalor.Network;
using Gardalor.Util;
using Server;
using Xunit;

namespace Gardalor.Tests
{
    [Collection(ServerStandInTests.Collection)]
    public class AutoUpdateTests
    {
        [Fact]
        public void ANewerServerVersionLeadsToThePacketsDownload()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            string configuration = ServerStandInTests.CopyConfiguration(folder);
            XDocument document = XDocument.Load(configuration);
            document.Root.Element("Update").SetAttributeValue("version", "99.0");
            document.Root.Element("Update").SetAttributeValue("packet", "ClientUpdate.zip");
            document.Save(configuration);
            File.WriteAllBytes(Path.Combine(folder, "ClientUpdate.zip"), new byte[] { 0x50, 0x4b, 5, 6 });
            var updateType = new UpdateType { UpdateLevel = AutoUpdateLevels.Patch, UpdateTargetType = AutoUpdateType.Update };
            string packet = Path.Combine(Path.GetTempPath(), AutoUpdatePacketDownloader.GetUpdateArchiveFilename(updateType));
            File.Delete(packet);
            try
            {
                new ServerStandIn(configuration, new UserAuthenticationService());
                var credentials = new Credentials("127.0.0.1", 8080, NetworkProtocol.Unencrypted, "admin", MD5Helper.MD5HashWithCheckEmpty("admin"),
                    UserType.ServerUser, AuthenticationMode.LocalServer);

                var status = (AutoUpdateStatusResponse)new AutoUpdateStatusRequest(new ServerUrls(credentials.GetServerUrls()), credentials, false).Execute();
                Assert.Equal(AutoUpdateStatus.DownloadRequired, status.Status);
                new AutoUpdatePacketDownloader().DownloadUpdate(credentials.GetUrl(), credentials.User, updateType);

                Assert.Equal(new byte[] { 0x50, 0x4b, 5, 6 }, File.ReadAllBytes(packet));
            }
            finally
            {
                File.Delete(packet);
                Directory.Delete(folder, true);
            }
        }
    }
}
