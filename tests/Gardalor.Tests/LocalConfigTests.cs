using System;
using System.IO;
using System.Linq;
using Gardalor.Config;
using Gardalor.GUI;
using Xunit;

namespace Gardalor.Tests
{
    public class LocalConfigTests
    {
        [Fact]
        public void LocalConfigIsWrittenAndReadBack()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            string path = new ClientConfigFilesProvider(new ClientConfigRootPathProvider(folder)).GetLocalConfigFilePath(Guid.NewGuid());
            try
            {
                Guid view = Guid.NewGuid();
                var config = new LocalConfig { IsAlarmMonitorEnabled = true, AlarmMonitorMonitorNum = 2 };
                config.StartingViewsForMonitors[1] = view;

                LocalConfigSerializer.SaveLocalConfig(config, path);
                LocalConfig read = LocalConfigSerializer.LoadLocalConfig(path);

                Assert.True(read.IsAlarmMonitorEnabled);
                Assert.Equal(2, read.AlarmMonitorMonitorNum);
                Assert.Equal(view, read.StartingViewsForMonitors[1]);
                Assert.EndsWith(".LocalConf", path);
                Assert.Throws<GardalorException>(() => LocalConfigSerializer.LoadLocalConfig(path + ".missing"));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void LocalChannelsConfigKeepsTheServersTreeWithItsChannels()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            try
            {
                var provider = GuardControllerTests.Start(new ClientConfigFilesProvider(new ClientConfigRootPathProvider(folder)));

                Assert.Equal(provider.CommonConfig.Id, provider.ChannelsConfig.RootSecObject.Id);
                Assert.Equal(new[] { "Entrance", "Parking", "Server room" }, provider.ChannelsConfig.RootSecObject.channels.Select(c => c.Name));
                Assert.Equal(3, provider.ChannelsConfig.SecChannels.Count);
            }
            finally
            {
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
        }
    }
}
