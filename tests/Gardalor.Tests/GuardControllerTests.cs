using System;
using System.Collections.Generic;
using System.IO;
using Gardalor.ClientServer;
using Gardalor.ClientServer.ClientLib;
using Gardalor.Config;
using Gardalor.GUI;
using Gardalor.Network;
using Gardalor.Util;
using Server;
using Xunit;

namespace Gardalor.Tests
{
    [Collection(ServerStandInTests.Collection)]
    public class GuardControllerTests
    {
        [Fact]
        public void GuardChannelsAreKeptPerConfigAndFollowTheSchedule()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var files = new ClientConfigFilesProvider(new ClientConfigRootPathProvider(folder));
            CommonConfig config = new ServerConfiguration(ServerStandInTests.ConfigurationPath).CommonConfig;
            Guid scheduled = config.ChannelsConfig.SecChannels[0].Id, manual = config.ChannelsConfig.SecChannels[1].Id, removed = Guid.NewGuid();
            var localConfig = new LocalConfig { IsUseGuardShedulerEnadle = true };
            var wholeDay = new DayIntervals();
            wholeDay.AddInterval(DateTime.Today, DateTime.Today.AddDays(1), SelectedStatus.On);
            localConfig.GuardSheduledChannels[scheduled] = wholeDay;
            localConfig.GuardSheduledChannels[removed] = wholeDay;
            try
            {
                LocalConfigSerializer.SaveLocalConfig(localConfig, files.GetLocalConfigFilePath(config.Id));
                var provider = Start(files);
                var guard = new GuardController(provider);
                var changes = new List<List<Guid>>();
                guard.GuardStateChanged += () => changes.Add(new List<Guid>(guard.GuardChannels));
                guard.SetGuardChannels(new List<Guid> { manual });
                guard.UpdateChannelsBySheduler();
                guard.WriteGuardConfigOnDrive();
                guard.Dispose();

                Assert.Equal(new[] { manual, scheduled }, guard.GuardChannels);
                Assert.Equal(new[] { new List<Guid> { manual }, new List<Guid> { manual, scheduled } }, changes);
                Assert.False(provider.LocalConfig.GuardSheduledChannels.ContainsKey(removed));
                Assert.Equal(files.GetGuardConfigFilePath(config.Id), provider.GuardConfigFilePath);

                var again = new GuardController(Start(files));
                again.ReadGuardConfigFromDrive();
                again.Dispose();
                Assert.Equal(new[] { manual, scheduled }, again.GuardChannels);
            }
            finally
            {
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void GuardChannelsAreSavedOnAFreshFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "Configs");
            var files = new ClientConfigFilesProvider(new ClientConfigRootPathProvider(folder));
            try
            {
                var provider = Start(files);
                var guard = new GuardController(provider);
                guard.SetGuardChannels(new List<Guid> { provider.CommonConfig.ChannelsConfig.SecChannels[0].Id });
                guard.WriteGuardConfigOnDrive();
                guard.Dispose();

                Assert.True(File.Exists(provider.GuardConfigFilePath));
            }
            finally
            {
                if (Directory.Exists(folder))
                    Directory.Delete(Path.GetDirectoryName(folder), true);
            }
        }

        internal static ClientConfigsProvider Start(IClientConfigFilesProvider files)
        {
            return Start(files, out _);
        }

        internal static ClientConfigsProvider Start(IClientConfigFilesProvider files, out ServerStandIn server, string user = "admin",
            string configuration = null, UserAuthenticationService authentication = null)
        {
            authentication = authentication ?? new UserAuthenticationService();
            server = new ServerStandIn(configuration ?? ServerStandInTests.ConfigurationPath, authentication);
            var credentials = new Credentials("127.0.0.1", 8080, NetworkProtocol.Unencrypted, user, MD5Helper.MD5HashWithCheckEmpty(user),
                UserType.ServerUser, AuthenticationMode.LocalServer);
            server.ConfigController.SetCommonConfig(server.ClientLibServicesFabric
                .CreateSingleUserConfigProvider(new ServerUrls(credentials.GetServerUrls()), credentials.GetAuthInfo())
                .GetSingleUserConfig(ClientsConfigPriority.NetworkHighLocalLow));
            server.UserAuthenticationController.SaveUserPreferencesSettings(credentials);
            var provider = new ClientConfigsProvider(server.ConfigController, new VideoRenderParams(), files, authentication);
            provider.InitializeLocalConfig();
            return provider;
        }
    }
}
