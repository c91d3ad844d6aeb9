using System;
using System.IO;
using Gardalor.ClientServer;
using Gardalor.ClientServer.ClientLib;
using Gardalor.Config;
using Gardalor.GUI;
using Gardalor.Network;
using Gardalor.Util;
using Server;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Gardalor.Tests
{
    [Collection(ServerStandInTests.Collection)]
    public class ServerStandInTests
    {
        public const string Collection = "Server stand-in";

        public static readonly string ConfigurationPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerConfiguration.xml");

        private static readonly Guid Entrance = new Guid("04456930-cb02-4b12-9e0f-7f15c7b89d8e");
        private static readonly Guid Parking = new Guid("4a9f0377-5231-4493-b9d1-10dc77e4dcd1");
        private static readonly Guid ServerRoom = new Guid("5db8890d-ad15-4578-a70d-07d12efb56eb");

        internal static string CopyConfiguration(string folder)
        {
            Directory.CreateDirectory(folder);
            foreach (string file in new[] { "ServerConfiguration.xml", "GroundFloor.png", "Entrance.mjpeg", "ServerRoom.wav" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(folder, file));
            return Path.Combine(folder, "ServerConfiguration.xml");
        }

        internal static Credentials Login(string user, string password, int port = 8080)
        {
            return new Credentials("127.0.0.1", port, NetworkProtocol.Unencrypted, user, MD5Helper.MD5HashWithCheckEmpty(password),
                UserType.ServerUser, AuthenticationMode.LocalServer);
        }

        internal static CommonConfig GetConfig(ServerStandIn server, Credentials credentials)
        {
            return server.ClientLibServicesFabric
                .CreateSingleUserConfigProvider(new ServerUrls(credentials.GetServerUrls()), credentials.GetAuthInfo())
                .GetSingleUserConfig(ClientsConfigPriority.NetworkHighLocalLow);
        }

        [Fact]
        public void PluginRightsAreTheLoggedUsersGroupRights()
        {
            var authentication = new UserAuthenticationService();
            Support.AuthBase.Initialize(authentication);
            try
            {
                var server = new ServerStandIn(ConfigurationPath, authentication);
                var rights = new Gardalor.GUI.PluginClientRights();
                Assert.False(rights.CanUseReports);
                Assert.False(rights.CanAccessEditingAnalystPluginsInClient);

                Credentials credentials = Login("admin", "admin");
                server.ConfigController.SetCommonConfig(GetConfig(server, credentials));
                server.UserAuthenticationController.SaveUserPreferencesSettings(credentials);

                Assert.True(rights.CanAccessEditingAnalystPluginsInClient);
                Assert.True(rights.CanUseDatabase);
                Assert.True(rights.CanUseReports);
                Assert.True(rights.CanEditParkingZoneCount);
            }
            finally
            {
                Support.AuthBase.Initialize(new UserAuthenticationService());
            }
        }

        [Fact]
        public void OperatorRightsAreItsGroups()
        {
            var authentication = new UserAuthenticationService();
            var server = new ServerStandIn(ConfigurationPath, authentication);
            Credentials credentials = Login("operator", "operator");
            Assert.False(server.ConfigController.ConfigExists);

            server.ConfigController.SetCommonConfig(GetConfig(server, credentials));
            server.UserAuthenticationController.SaveUserPreferencesSettings(credentials);
            var files = new ClientConfigFilesProvider(new ClientConfigRootPathProvider(Path.GetTempPath()));
            var provider = new ClientConfigsProvider(server.ConfigController, new VideoRenderParams(), files, authentication);

            Assert.Same(server.ConfigController.GetCommonConfig().Users[0], authentication.CurrentUser);
            Assert.Equal(new[] { Entrance, ServerRoom }, provider.GetAllowedArchiveChannels());
            Assert.Equal(new[] { Entrance, Parking }, provider.GetAllowedRealtimeChannels());
            Assert.False(provider.ArchiveExportAvailable);
            Assert.Throws<ServerNotAuthentificatedException>(() => server.UserAuthenticationController.SaveUserPreferencesSettings(Login("operator", "admin")));
        }
    }
}
