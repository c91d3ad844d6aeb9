using System;
using System.Linq;
using Gardalor.Config;
using Gardalor.GUI;
using Gardalor.RealTimeFrameProviding;
using Server;
using Xunit;

namespace Gardalor.Tests
{
    [Collection(ServerStandInTests.Collection)]
    public class UserScenarioTests
    {
        private static readonly Guid Entrance = new Guid("04456930-cb02-4b12-9e0f-7f15c7b89d8e");

        [Fact]
        public void AScenarioOfTheUsersConfigConfirmedInTheLiveViewersPanelReachesTheServerInTheViewersChannel()
        {
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
            User admin = server.Configuration.GetUserConfig(server.Configuration.Users.Single(u => u.Name == "admin")).Users.Single();
            var initParams = new RtViewerInitParams(null) { ChannelId = Entrance, UserScenarios = admin.UserScenarios };
            var panel = new ScenarioListVm(initParams.UserScenarios, new RelayCommand(initParams.RunUserScenario));
            var subscriberId = Guid.NewGuid();
            var channelEvents = new DataQueue<CoreEvent>(10);
            RealTimeCameraChannel channel = server.RtChannelsProvider.GetRealTimeCameraChannel(Entrance);
            channel.AttachEventQueue(subscriberId, channelEvents, null, ChannelEventTypes.NewEvent);
            try
            {
                UserScenarioVm lockDown = panel.Scenarios.Single(s => s.NeedConfirmation);
                lockDown.SelectScenarioCommand.Execute(null);
                Assert.Null(channelEvents.Dequeue(0));
                lockDown.RunScenarioCommand.Execute(null);
            }
            finally
            {
                channel.DetachEventQueue(subscriberId);
            }

            CoreEvent started = channelEvents.Dequeue(0);
            Assert.Equal(Entrance, started.ChannelId);
            Assert.Equal("Lock down", Assert.IsType<UserScenariosEvent>(started.RawEvent).UserScenario.Name);
            Assert.Null(channelEvents.Dequeue(0));
        }
    }
}
