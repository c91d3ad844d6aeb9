using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Gardalor.ClientServer;
using Gardalor.ClientServer.ClientLib;
using Gardalor.Config;
using Gardalor.GUI;
using Gardalor.Network;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Util;
using Server;
using Xunit;

namespace Gardalor.Tests
{
    [Collection(ServerStandInTests.Collection)]
    public class LocalConfigEditorTests
    {
        [Fact]
        public void AcceptedWorkplaceSettingsAreSavedAndReadAgainAndDroppedEditsAreNot()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var files = new ClientConfigFilesProvider(new ClientConfigRootPathProvider(folder));
            try
            {
                var editor = new LocalConfigEditorVm(Start(files))
                {
                    AlwaysUseClientTimeZone = true,
                    IsDigitalSignatureEnabled = true,
                    DigitalSignatureCertificateThumbprint = "AB12"
                };
                editor.Save();

                var dropped = new LocalConfigEditorVm(Start(files)) { AlwaysUseClientTimeZone = false };

                var reread = Start(files).LocalConfig;
                Assert.True(reread.AlwaysUseClientTimeZone);
                Assert.True(reread.IsDigitalSignatureEnabled);
                Assert.Equal("AB12", reread.DigitalSignatureCertificateThumbprint);
                Assert.True(new LocalConfigEditorVm(Start(files)).AlwaysUseClientTimeZone);
            }
            finally
            {
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void GuardScheduleEditedForAChannelIsSavedForTheGuardTimer()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var files = new ClientConfigFilesProvider(new ClientConfigRootPathProvider(folder));
            try
            {
                var editor = new LocalConfigEditorVm(Start(files)) { IsUseGuardSchedulerEnabled = true };
                var schedule = editor.GuardSchedules[0];
                var morning = new DayIntervals();
                morning.AddInterval(DayIntervals.StandartDay.AddHours(8), DayIntervals.StandartDay.AddHours(12), SelectedStatus.On);
                schedule.Intervals = morning;
                editor.Save();

                var reread = Start(files).LocalConfig;
                Assert.True(reread.IsUseGuardShedulerEnadle);
                Assert.True(reread.GuardSheduledChannels[schedule.ChannelId].IsInside(DateTime.Today.AddHours(9), SelectedStatus.On));
                Assert.False(reread.GuardSheduledChannels[schedule.ChannelId].IsInside(DateTime.Today.AddHours(13), SelectedStatus.On));
                Assert.Equal(new LocalConfigEditorVm(Start(files)).GuardSchedules.Count, editor.GuardSchedules.Count);
            }
            finally
            {
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void AutoAcceptPeriodSetInTheSettingsAcceptsTheGuardiansAlarmAfterIt()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var files = new ClientConfigFilesProvider(new ClientConfigRootPathProvider(folder));
            var entrance = new Guid("04456930-cb02-4b12-9e0f-7f15c7b89d8e");
            try
            {
                new LocalConfigEditorVm(Start(files)) { IsAutoAcceptAlarmEnabled = true, AutoAcceptAlarmPeriod = 1 }.Save();
                LocalConfig config = Start(files).LocalConfig;
                var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
                server.ConfigController.SetCommonConfig(server.Configuration.CommonConfig);
                var alarms = new BlockingCollection<AlarmInfo>();
                var guardian = new Guardian(null, new Gardalor.Config.ChannelsConfigReader(server.ConfigController), server.RtChannelsProvider, false,
                    config.IsAutoAcceptAlarmEnabled, config.AutoAcceptAlarmPeriod, false, null);
                guardian.ChannelEventReceived += guardian.ProcessEvent;
                guardian.SetGuardChannels(new List<Guid> { entrance });
                guardian.IncomingAlarmEvent += (s, a) => alarms.Add(a);
                using (guardian)
                {
                    var motion = new MotionDetectionEvent { EventTime = DateTime.UtcNow };
                    CoreEventController.GenerateCoreEventOnServer(CoreEvent.CreateChannelEvent(entrance, motion, Support.InitiatorProvider.GetInitiator()));
                    Assert.True(alarms.TryTake(out _, 5000));
                    Assert.Single(guardian.Alarms);
                    Assert.True(SpinWait.SpinUntil(() => guardian.Alarms.Count == 0, 5000));
                }
            }
            finally
            {
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
        }

        private static ClientConfigsProvider Start(IClientConfigFilesProvider files)
        {
            var authentication = new UserAuthenticationService();
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, authentication);
            var credentials = new Credentials("127.0.0.1", 8080, NetworkProtocol.Unencrypted, "admin", MD5Helper.MD5HashWithCheckEmpty("admin"),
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
