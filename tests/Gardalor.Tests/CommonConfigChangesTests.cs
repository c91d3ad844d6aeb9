using System;
using System.Threading;
using Gardalor.CloudIntegration.Common;
using Gardalor.GUI;
using Gardalor.GUI.Common.ClientConfig;
using Gardalor.GUI.IssueNotification;
using Gardalor.Network;
using Gardalor.RealTimeFrameProviding;
using Gardalor.SelfDiagnostics.Issues;
using Gardalor.Util;
using Server;
using Xunit;

namespace Gardalor.Tests
{
    [Collection(ServerStandInTests.Collection)]
    public class CommonConfigChangesTests
    {
        private static void RaiseConfigChanged(Guid revId)
        {
            EventProvider.RaiseSystemEvent(CoreEvent.CreateChannelEvent(CoreEvent.SystemEventId,
                new CmnConfigChangedEvent { CmnConf = new Config.CommonConfig { RevId = revId } }, Support.InitiatorProvider.GetInitiator()));
        }

        [Fact]
        public void NewRevisionOfSharedDataIsDelayedOnceAndChangedRightsForceTheReload()
        {
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
            var credentials = new Credentials("127.0.0.1", 8080, NetworkProtocol.Unencrypted, "admin", MD5Helper.MD5HashWithCheckEmpty("admin"),
                UserType.ServerUser, AuthenticationMode.LocalServer);
            server.ConfigController.SetCommonConfig(server.Configuration.GetUserConfig(server.Configuration.FindUser(credentials.GetAuthInfo())));
            server.UserAuthenticationController.SaveUserPreferencesSettings(credentials);
            var issueRaiser = new IssueRaiser();
            var bell = new NotificationBellVm(new IssueCodeToNotificationDescriptionConverter(), new NotificationHidingController());
            bell.Listen(issueRaiser);
            int delayed = 0;
            var forced = new ManualResetEventSlim();
            server.ConfigController.ConfigChangedCritical += forced.Set;

            using (var detector = new ClientCommonConfigChangesDetector(server.ConfigController, new CloudSingleUserCommonConfigProvider(null),
                       server.ClientLibServicesFabric, server.UserAuthenticationController.GetUserCredentials()))
            {
                detector.ConfigurationChanged += () =>
                {
                    Interlocked.Increment(ref delayed);
                    issueRaiser.RaiseIssue(new ClientIssue(IssueCode.ReloadApplicationRequired));
                };
                var revision = Guid.NewGuid();
                server.Configuration.CommonConfig.Plans.Clear();
                RaiseConfigChanged(revision);
                Assert.True(SpinWait.SpinUntil(() => Volatile.Read(ref delayed) == 1, 5000));
                RaiseConfigChanged(revision);
                Thread.Sleep(300);
                Assert.Equal(1, delayed);
                Assert.False(forced.IsSet);

                server.Configuration.FindUser(credentials.GetAuthInfo()).Group.CanShutdown = false;
                RaiseConfigChanged(Guid.NewGuid());
                Assert.True(forced.Wait(5000));
            }

            Assert.IsType<ReloadApplicationNotificationItemVm>(Assert.Single(bell.Notifications));
            Assert.Equal(1, delayed);
        }
    }
}
