using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Gardalor.Config;
using Gardalor.GUI;
using Gardalor.GUI.Common.ClientConfig;
using Gardalor.GUI.IssueNotification;
using Gardalor.GUI.SelfDiagnostics;
using Gardalor.GUI.SelfDiagnostics.Notifiers;
using Gardalor.RealTimeFrameProviding;
using Gardalor.SelfDiagnostics.Issues;
using Server;
using Xunit;

namespace Gardalor.Tests
{
    [Collection(ServerStandInTests.Collection)]
    public class SelfDiagnosticsNotifiersTests
    {
        private static readonly Guid Entrance = new Guid("04456930-cb02-4b12-9e0f-7f15c7b89d8e");
        private static readonly Guid Parking = new Guid("4a9f0377-5231-4493-b9d1-10dc77e4dcd1");

        private sealed class SwitchableTimeComparer : ITimeComparer
        {
            public bool TimeoutPassed { get; set; }

            public bool IsMoreThenGivenTimeoutMs(DateTime now, DateTime previous, int timeoutMs) => TimeoutPassed;
        }

        private sealed class ConfigsProvider : IClientConfigsProvider
        {
            public CommonConfig CommonConfig { get; set; }
            public bool IsProxyServers { get; set; }
            public bool IsDigitalSignatureEnabled => false;
            public string DigitalSignatureCertificateThumbprint => null;
            public bool ShowSelfDiagnosticsNotifications => true;
        }

        private static List<IssueInfo> Collect(ClientErrorIssueNotifier notifier)
        {
            var issues = new List<IssueInfo>();
            ((IIssueRaiser)notifier).IssueHasBeenDetected += issue => issues.Add((IssueInfo)issue);
            return issues;
        }

        [Fact]
        public void LostConnectionIsAnIssueOnlyWhenItLastsLongerThanTheTimeoutAndEndsWithTheConnection()
        {
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
            var time = new SwitchableTimeComparer();
            var notifier = new ClientLostConnectionIssueNotifier(server.ChannelsConfigReader, server.RtChannelsProvider,
                server.RtChannelsController, server.RealTimeCameraChannelListener, time);
            List<IssueInfo> issues = Collect(notifier);
            var devices = server.RealTimeCameraChannelListener;

            devices.RaiseDeviceEvent(Entrance, new DeviceNoDataConnectionEvent());
            devices.RaiseDeviceEvent(Entrance, new DeviceContiniousNoConnectionEvent());
            Assert.Empty(issues);

            time.TimeoutPassed = true;
            devices.RaiseDeviceEvent(Entrance, new DeviceContiniousNoConnectionEvent());
            IssueInfo issue = Assert.Single(issues);
            Assert.Equal(IssueCode.A_DEVICE_NO_CONNECTION, issue.Code);
            Assert.Equal("Entrance, 127.0.0.1:8080", issue.Label);
            Assert.Equal(issue.Label, issue.ObservedObject);

            devices.RaiseDeviceEvent(Entrance, new DeviceEstablishedDataConnectionEvent());
            Assert.Equal(StreamState.Active, GetMainStreamState(server, Entrance));
            devices.RaiseDeviceEvent(Entrance, new DeviceNoDataConnectionEvent());
            devices.RaiseDeviceEvent(Entrance, new DeviceConnectionAttemptEvent());
            Assert.Single(issues);

            notifier.Dispose();
            devices.RaiseDeviceEvent(Entrance, new DeviceNoDataConnectionEvent());
            Assert.Single(issues);
        }

        [Fact]
        public void ConnectionAttemptsCountAsLossUnlessTheChannelWaitsForTheServer()
        {
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
            var notifier = new ClientLostConnectionIssueNotifier(server.ChannelsConfigReader, server.RtChannelsProvider,
                server.RtChannelsController, server.RealTimeCameraChannelListener, new SwitchableTimeComparer { TimeoutPassed = true });
            List<IssueInfo> issues = Collect(notifier);
            var devices = server.RealTimeCameraChannelListener;

            devices.RaiseDeviceEvent(Parking, new DeviceConnectionAttemptEvent());
            devices.RaiseDeviceEvent(Parking, new DeviceConnectionAttemptEvent());
            Assert.Equal("Parking, 127.0.0.1:8080", Assert.Single(issues).Label);

            devices.RaiseDeviceEvent(Entrance, new NoInfoChannelConnection());
            devices.RaiseDeviceEvent(Entrance, new DeviceConnectionAttemptEvent());
            devices.RaiseDeviceEvent(Entrance, new DeviceConnectionAttemptEvent());
            Assert.Equal(StreamState.WaitingToConnectToServer, GetMainStreamState(server, Entrance));
            Assert.Single(issues);

            Assert.Throws<ArgumentException>(() => devices.RaiseDeviceEvent(Guid.NewGuid(), new DeviceConnectionAttemptEvent()));
        }

        [Fact]
        public void UnauthorizedDeviceIsReportedAtOnceAndThenAtMostOncePerTimeout()
        {
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
            var time = new SwitchableTimeComparer();
            var notifier = new ClientUnauthorizedErrorIssueNotifier(server.ChannelsConfigReader, server.RtChannelsProvider,
                server.RtChannelsController, server.RealTimeCameraChannelListener, time);
            List<IssueInfo> issues = Collect(notifier);
            var devices = server.RealTimeCameraChannelListener;

            devices.RaiseDeviceEvent(Parking, new DeviceUnauthorizedErrorEvent());
            devices.RaiseDeviceEvent(Parking, new DeviceUnauthorizedErrorEvent());
            IssueInfo issue = Assert.Single(issues);
            Assert.Equal(IssueCode.B_DEVICE_UNAUTHORIZED, issue.Code);
            Assert.Equal("Parking, 127.0.0.1:8080", issue.Label);

            devices.RaiseDeviceEvent(Parking, new DeviceNoDataConnectionEvent());
            time.TimeoutPassed = true;
            devices.RaiseDeviceEvent(Parking, new DeviceUnauthorizedErrorEvent());
            Assert.Equal(2, issues.Count);
        }

        [Fact]
        public void LostInfoChannelIsAnIssueOncePerServerOnlyWithSeveralServersAndNoProxy()
        {
            string path = Path.Combine(Path.GetDirectoryName(ServerStandInTests.ConfigurationPath), Guid.NewGuid() + ".xml");
            XDocument document = XDocument.Load(ServerStandInTests.ConfigurationPath);
            var secondServerId = new Guid("6c7d8e9f-0a1b-4c2d-8e3f-405162738495");
            var secondServer = new XElement(document.Root.Element("Server"));
            secondServer.SetAttributeValue("id", secondServerId);
            secondServer.SetAttributeValue("name", "Second server");
            secondServer.SetAttributeValue("ip", "127.0.0.2");
            document.Root.Element("Server").AddAfterSelf(secondServer);
            document.Root.Element("Channels").Elements("Channel").Last().SetAttributeValue("server", secondServerId);
            document.Save(path);
            try
            {
                var server = new ServerStandIn(path, new UserAuthenticationService());
                var configs = new ConfigsProvider { CommonConfig = server.Configuration.CommonConfig, IsProxyServers = true };
                var notifier = new ClientProxyIssueNotifier(server.ChannelsConfigReader, server.RtChannelsProvider,
                    server.RtChannelsController, server.RealTimeCameraChannelListener, configs);
                List<IssueInfo> issues = Collect(notifier);
                var devices = server.RealTimeCameraChannelListener;
                Guid serverRoom = server.Configuration.CommonConfig.ChannelsConfig.SecChannels.Last().Id;

                devices.RaiseDeviceEvent(serverRoom, new NoInfoChannelConnection());
                Assert.Empty(issues);

                configs.IsProxyServers = false;
                devices.RaiseDeviceEvent(serverRoom, new NoInfoChannelConnection());
                IssueInfo issue = Assert.Single(issues);
                Assert.Equal(IssueCode.D_NO_SERVER_CONNECTION, issue.Code);
                Assert.Equal(IssueStatus.Rare, issue.Status);
                Assert.Equal("Server room", issue.Label);

                devices.RaiseDeviceEvent(serverRoom, new NoInfoChannelConnection());
                devices.RaiseDeviceEvent(Entrance, new DeviceEstablishedDataConnectionEvent());
                devices.RaiseDeviceEvent(Parking, new NoInfoChannelConnection());
                Assert.Single(issues);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void BellShowsOneNoticePerIssueWithTextAndForgetsClosedOnes()
        {
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
            var notifier = new ClientLostConnectionIssueNotifier(server.ChannelsConfigReader, server.RtChannelsProvider,
                server.RtChannelsController, server.RealTimeCameraChannelListener, new SwitchableTimeComparer { TimeoutPassed = true });
            var issueRaiser = new IssueRaiser();
            var bell = new NotificationBellVm(new IssueCodeToNotificationDescriptionConverter(), new NotificationHidingController());
            bell.Listen(notifier);
            bell.Listen(issueRaiser);
            var opened = new List<NotificationItemVm>();
            bell.NotificationOpened += opened.Add;

            issueRaiser.RaiseIssue(new ClientIssue(IssueCode.MissedDoorphoneCall));
            issueRaiser.RaiseIssue(new ClientIssue(IssueCode.MissedDoorphoneCall));
            issueRaiser.RaiseIssue(new ClientIssue(IssueCode.ConnectionToServerImpossible));
            for (int i = 0; i < 2; i++)
            {
                server.RealTimeCameraChannelListener.RaiseDeviceEvent(Entrance, new DeviceNoDataConnectionEvent());
                server.RealTimeCameraChannelListener.RaiseDeviceEvent(Parking, new DeviceNoDataConnectionEvent());
            }

            Assert.Equal(2, bell.Notifications.Count);
            Assert.Equal(bell.Notifications, bell.ShownNotifications);
            var lostConnection = Assert.IsType<IssueNotificationItemVm>(bell.Notifications[0]);
            Assert.Equal("Device connection lost", lostConnection.Description.ShortText);
            Assert.Equal("Entrance, 127.0.0.1:8080", lostConnection.Description.Parameter);
            var call = Assert.IsType<MissedDoorphoneCallNotificationItemVm>(bell.Notifications[1]);

            call.OpenMissedDoorphoneLogCommand.Execute(null);
            call.CloseNotificationCommand.Execute(null);
            Assert.Same(call, Assert.Single(opened));
            Assert.Same(lostConnection, Assert.Single(bell.Notifications));
            bell.IsListOpen = true;
            Assert.Empty(bell.ShownNotifications);
            bell.Dispose();
        }

        [Fact]
        public void BellTellsOfAnUnauthorizedDeviceAndDropsTheLostConnectionNoticeOnceTheDeviceIsBack()
        {
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
            var time = new SwitchableTimeComparer { TimeoutPassed = true };
            var bell = new NotificationBellVm(new IssueCodeToNotificationDescriptionConverter(), new NotificationHidingController());
            // As the main window joins them.
            var lostConnection = new ClientLostConnectionIssueNotifier(server.ChannelsConfigReader, server.RtChannelsProvider,
                server.RtChannelsController, server.RealTimeCameraChannelListener, time);
            var unauthorized = new ClientUnauthorizedErrorIssueNotifier(server.ChannelsConfigReader, server.RtChannelsProvider,
                server.RtChannelsController, server.RealTimeCameraChannelListener, time);
            bell.Listen(lostConnection);
            bell.Listen(unauthorized);
            var devices = server.RealTimeCameraChannelListener;

            devices.RaiseDeviceEvent(Parking, new DeviceUnauthorizedErrorEvent());
            devices.RaiseDeviceEvent(Entrance, new DeviceNoDataConnectionEvent());
            devices.RaiseDeviceEvent(Entrance, new DeviceNoDataConnectionEvent());

            Assert.Equal(new[] { IssueCode.A_DEVICE_NO_CONNECTION, IssueCode.B_DEVICE_UNAUTHORIZED }, bell.Notifications.Select(n => n.Code).ToArray());
            Assert.Equal("Parking, 127.0.0.1:8080", bell.Notifications[1].Description.Parameter);

            devices.RaiseDeviceEvent(Entrance, new DeviceEstablishedDataConnectionEvent());

            Assert.Equal(IssueCode.B_DEVICE_UNAUTHORIZED, Assert.Single(bell.Notifications).Code);
            bell.Dispose();
            lostConnection.Dispose();
            unauthorized.Dispose();
        }

        private static StreamState GetMainStreamState(ServerStandIn server, Guid channelId)
        {
            server.RtChannelsProvider.GetRealTimeCameraChannel(channelId).State
                .TryGetStreamState(StreamTypes.MainStream.ToVideoChannelStreamType(), out StreamState state);
            return state;
        }
    }
}
