using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Gardalor.GUI;
using Gardalor.Network;
using Gardalor.Support;
using Gardalor.Util;
using Xunit;

namespace Gardalor.Tests
{
    [Collection(ServerStandInTests.Collection)]
    public class MultiMonitorsTests
    {
        [Fact]
        public void ClientsOnOtherMonitorsStartAsTheUserWhoLoggedInThroughTheLoginWindow()
        {
            var authentication = new UserAuthenticationService();
            AuthBase.Initialize(authentication);
            ClientConfigsProvider provider = GuardControllerTests.Start(new ClientConfigFilesProvider(new ClientConfigRootPathProvider(Path.GetTempPath())),
                out _, "operator", null, authentication);
            var controller = new MultiMonitorsController(provider, CommandLineArgs.Parse(new string[0]), new IpcExchangePathProvider(Path.GetTempPath()));

            CommandLineArgs slave = CommandLineArgs.Parse(CommandLineTests.SplitCommandLine(controller.GetSlaveClientArgs(1)));

            Assert.Equal("operator", slave.UserName);
            Assert.Equal(MD5Helper.MD5HashWithCheckEmpty("operator"), slave.PassHash);
            Assert.Equal(1, slave.MonitorNumber);
            Assert.False(slave.IsCloud);
        }

        [Fact]
        public void ClientsOnOtherMonitorsGetAUserNameWithQuotesWhole()
        {
            const string user = "night \"shift\"";
            XDocument configuration = XDocument.Load(ServerStandInTests.ConfigurationPath);
            XElement account = configuration.Root.Descendants("User").Single(u => (string)u.Attribute("name") == "operator");
            account.SetAttributeValue("name", user);
            account.SetAttributeValue("passwordHash", MD5Helper.MD5HashWithCheckEmpty(user));
            string path = Path.Combine(Path.GetDirectoryName(ServerStandInTests.ConfigurationPath), Guid.NewGuid() + ".xml");
            configuration.Save(path);
            var authentication = new UserAuthenticationService();
            AuthBase.Initialize(authentication);
            ClientConfigsProvider provider = GuardControllerTests.Start(new ClientConfigFilesProvider(new ClientConfigRootPathProvider(Path.GetTempPath())),
                out _, user, path, authentication);
            var controller = new MultiMonitorsController(provider, CommandLineArgs.Parse(new string[0]), new IpcExchangePathProvider(Path.GetTempPath()));

            CommandLineArgs slave = CommandLineArgs.Parse(CommandLineTests.SplitCommandLine(controller.GetSlaveClientArgs(1)));

            Assert.Equal(user, slave.UserName);
            Assert.Equal(MD5Helper.MD5HashWithCheckEmpty(user), slave.PassHash);
            File.Delete(path);
        }

        [Fact]
        public void ClientsOnOtherMonitorsOfACloudStartAreCloudClients()
        {
            var authentication = new UserAuthenticationService();
            AuthBase.Initialize(authentication);
            ClientConfigsProvider provider = GuardControllerTests.Start(new ClientConfigFilesProvider(new ClientConfigRootPathProvider(Path.GetTempPath())),
                out var server, "operator", null, authentication);
            server.UserAuthenticationController.SetAuthenticationModeAndReload(AuthenticationMode.Cloud);
            var controller = new MultiMonitorsController(provider, CommandLineArgs.Parse(new[] { "-cloud" }), new IpcExchangePathProvider(Path.GetTempPath()));

            Assert.True(CommandLineArgs.Parse(CommandLineTests.SplitCommandLine(controller.GetSlaveClientArgs(1))).IsCloud);
        }
    }
}
