using System;
using System.Collections.Generic;
using System.IO;
using Gardalor.Config;
using Gardalor.GUI;
using Xunit;

namespace Gardalor.Tests
{
    public class GuardControllerTests
    {
        private class ConfigReader : ICommonConfigReader
        {
            private readonly CommonConfig _config;
            public ConfigReader(CommonConfig config) { _config = config; }
            public bool ConfigExists => true;
            public CommonConfig GetCommonConfig() => _config;
        }

        [Fact]
        public void GuardChannelsAreKeptPerConfigAndFollowTheSchedule()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var files = new ClientConfigFilesProvider(new ClientConfigRootPathProvider(folder));
            Guid scheduled = Guid.NewGuid(), manual = Guid.NewGuid(), removed = Guid.NewGuid();
            var config = new CommonConfig { Id = Guid.NewGuid() };
            config.ChannelsConfig.SecChannels.Add(new SecChannel { Id = scheduled });
            config.ChannelsConfig.SecChannels.Add(new SecChannel { Id = manual });
            var localConfig = new LocalConfig { IsUseGuardShedulerEnadle = true };
            var wholeDay = new DayIntervals();
            wholeDay.AddInterval(DateTime.Today, DateTime.Today.AddDays(1), SelectedStatus.On);
            localConfig.GuardSheduledChannels[scheduled] = wholeDay;
            localConfig.GuardSheduledChannels[removed] = wholeDay;
            try
            {
                LocalConfigSerializer.SaveLocalConfig(localConfig, files.GetLocalConfigFilePath(config.Id));
                var provider = Start(files, config);
                var guard = new GuardController(provider);
                guard.SetGuardChannels(new List<Guid> { manual });
                guard.UpdateChannelsBySheduler();
                guard.WriteGuardConfigOnDrive();
                guard.Dispose();

                Assert.Equal(new[] { manual, scheduled }, guard.GuardChannels);
                Assert.False(provider.LocalConfig.GuardSheduledChannels.ContainsKey(removed));
                Assert.Equal(files.GetGuardConfigFilePath(config.Id), provider.GuardConfigFilePath);

                var again = new GuardController(Start(files, config));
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

        private static ClientConfigsProvider Start(IClientConfigFilesProvider files, CommonConfig config)
        {
            var authentication = new UserAuthenticationService();
            authentication.SetAuthenticated(new ConnectionData { User = new User { Group = new UserGroup() } }, AuthenticationMode.LocalServer);
            var provider = new ClientConfigsProvider(new ConfigReader(config), new VideoRenderParams(), files, authentication);
            provider.InitializeLocalConfig();
            return provider;
        }
    }
}
