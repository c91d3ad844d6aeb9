using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Gardalor.ClientServer;
using Gardalor.ClientServer.ClientLib;
using Gardalor.GUI;
using Gardalor.GUI.Authentication;
using Gardalor.Network;
using Gardalor.Support;
using Gardalor.Util;
using GUISDK;
using GUISDK.Controls;
using Localization;
using Server;
using Xunit;

namespace Gardalor.Tests
{
    [Collection(ServerStandInTests.Collection)]
    public class LoginTests
    {
        [Fact]
        public void AdapterAddressesPutLocalNetworkFirstAndDropLoopbackAndIpV6WhenIpV4Exists()
        {
            var adapters = new List<NetworkAdapterInfo>
            {
                new NetworkAdapterInfo { IpAddresses = new List<string> { "10.1.1.1", "fe80::1", "127.0.0.1" } },
                new NetworkAdapterInfo { IpAddresses = new List<string> { "192.168.0.7" } }
            };

            var addresses = NetworkAdapterAddressProcessor.GetSortedAddresses(adapters);

            Assert.Equal(new[] { "192.168.0.7", "10.1.1.1" }, addresses);
        }

        private class RecordingUserInteractiveService : IUserInteractiveService
        {
            public readonly List<string> Shown = new List<string>();

            public void ShowInfo(string message) => Shown.Add(message);

            public void ShowInfo(string format, params object[] args) => Shown.Add(string.Format(format, args));

            public void ShowError(string message) => Shown.Add(message);

            public bool TryShowWaitInfo(string text, Func<IWaitDialogProgress, object> action)
            {
                action(null);
                return true;
            }

            public bool GetUserConfirmation(string message) => throw new NotSupportedException();

            public bool GetAutoClosedUserConfirmation(string message, int timeoutSeconds) => throw new NotSupportedException();

            public void ShowAutoClosedInfo(string message, int timeoutSeconds, string buttonText) => Shown.Add(message);
        }

        [Fact]
        public void ChangeOfUserRefusesAWrongPasswordAndReloadsAsTheNewUser()
        {
            ClientConfigsProvider provider = GuardControllerTests.Start(new ClientConfigFilesProvider(new ClientConfigRootPathProvider(Path.GetTempPath())), out ServerStandIn server);
            var shown = new RecordingUserInteractiveService();
            ServiceLocator.GetInstance().RegisterService(server.ClientLibServicesFabric);
            ServiceLocator.GetInstance().RegisterService<IUserInteractiveService>(shown);
            ClientContext.StartupInfo = new StartupInfo(new CommandLineArgs { ServerIp = "127.0.0.1", ServerPort = 8080, UserName = "admin", PassHash = "hash" });
            UserCredentials Operator(string password) => new UserCredentials("127.0.0.1", 8080, NetworkProtocol.Unencrypted, "operator",
                MD5Helper.MD5HashWithCheckEmpty(password), UserType.ServerUser, AuthenticationMode.LocalServer);

            Assert.False(AuthenticationService.TryAuthorize(null, Operator("admin")));
            Assert.Equal(new[] { Strings.Common.MsgWrongAuthentificate }, shown.Shown);

            Assert.True(AuthenticationService.TryAuthorize(null, Operator("operator")));
            server.UserAuthenticationController.SaveCredentials(Operator("operator"));
            CommandLineArgs reloaded = CommandLineArgs.Parse(CommandLineTests.SplitCommandLine(new ClientReloader(provider).BuildCommandLine(true)));

            Assert.Equal("operator", reloaded.UserName);
            Assert.Equal(MD5Helper.MD5HashWithCheckEmpty("operator"), reloaded.PassHash);
        }

        [Fact]
        public void ChangedPasswordWorksAfterAReload()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            string configuration = ServerStandInTests.CopyConfiguration(folder);
            var authentication = new UserAuthenticationService();
            AuthBase.Initialize(authentication);
            Func<Type, object> resolver = InjectableFieldAttribute.ServiceResolver;
            try
            {
                ClientConfigsProvider provider = GuardControllerTests.Start(new ClientConfigFilesProvider(new ClientConfigRootPathProvider(folder)),
                    out _, "operator", configuration, authentication);
                var credentials = new Credentials("127.0.0.1", 8080, NetworkProtocol.Unencrypted, "operator", MD5Helper.MD5HashWithCheckEmpty("operator"),
                    UserType.ServerUser, AuthenticationMode.LocalServer);
                var servers = new ServersStorage();
                servers.SetFirstConnectedServer(new ServerUrls(credentials.GetServerUrls()));
                var locator = new ServiceLocator();
                locator.RegisterService<IUserInteractiveService>(new RecordingUserInteractiveService());
                locator.RegisterService(servers);
                InjectableFieldAttribute.ServiceResolver = locator.GetService;
                ClientContext.StartupInfo = new StartupInfo(new CommandLineArgs { ServerIp = "127.0.0.1", ServerPort = 8080, UserName = "operator",
                    PassHash = credentials.GetAuthInfo().Password });

                new ChangeUserPasswordVm { OldPasswordNoHash = "operator", UserPasswordNoHash = "new", UserPasswordConfirmNoHash = "new" }
                    .ChangePasswordCommand.Execute(null);
                CommandLineArgs reloaded = CommandLineArgs.Parse(CommandLineTests.SplitCommandLine(new ClientReloader(provider).BuildCommandLine(true)));
                var restarted = new ServerStandIn(configuration, new UserAuthenticationService());

                Assert.Equal(AuthenticationMode.LocalServer, AuthBase.GetAuthenticationMode());
                Assert.Equal("operator", restarted.ClientLibServicesFabric
                    .CreateSingleUserConfigProvider(new ServerUrls(credentials.GetServerUrls()), new AuthInfo { UserName = reloaded.UserName, Password = reloaded.PassHash })
                    .GetSingleUserConfig(ClientsConfigPriority.NetworkHighLocalLow).Users.Single().Name);
            }
            finally
            {
                AuthBase.Initialize(new UserAuthenticationService());
                InjectableFieldAttribute.ServiceResolver = resolver;
                Directory.Delete(folder, true);
            }
        }
    }
}
