using System;
using System.Collections.Concurrent;
using Gardalor.ClientServer;
using Gardalor.GUI;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Services;
using Server;
using Xunit;

namespace Gardalor.Tests
{
    [Collection(ServerStandInTests.Collection)]
    public class PluginClientToolSetTests
    {
        private static readonly Guid Entrance = new Guid("04456930-cb02-4b12-9e0f-7f15c7b89d8e");

        [Fact]
        public void APluginHearsTheEventsGeneratedOnItsChannelUntilItUnsubscribes()
        {
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
            var toolSet = new PluginClientToolSet(ClientRuntime.GetInstance().GetHost(), server.ArchiveEventsReader, server.ConfigController,
                server.RtChannelsProvider, new ImageResizer(), new SystemInfoProvider());
            var heard = new BlockingCollection<Tuple<Guid, RawEvent, bool>>();
            var subscriber = Guid.NewGuid();
            var rawEvent = new RawEvent { EventTime = DateTime.UtcNow };

            toolSet.SetEventsHandler(subscriber, Entrance, (channelId, ev, isAlarm) => heard.Add(Tuple.Create(channelId, ev, isAlarm)));
            toolSet.GenerateEvent(Entrance, rawEvent);

            Assert.True(heard.TryTake(out var received, 5000));
            Assert.Equal(Tuple.Create(Entrance, rawEvent, false), received);

            toolSet.SetEventsHandler(subscriber, Entrance, null);
            toolSet.GenerateEvent(Entrance, rawEvent);
            Assert.False(heard.TryTake(out received, 300));
            toolSet.Dispose();
        }

        [Fact]
        public void AnOlderPluginHearsAnAlarmAsAnAlarmAndADataEventAsNoAlarm()
        {
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
            ClientManager.Initialize(server.ConfigController, server.RtChannelsProvider);
            var heard = new BlockingCollection<bool>();
            var subscriber = Guid.NewGuid();

            PluginToolSet.Instance.SetEventsHandler(subscriber, Entrance, (channelId, ev, isAlarm) => heard.Add(isAlarm));
            CoreEventController.GenerateCoreEventOnServer(CoreEvent.CreateChannelEvent(Entrance, new RawEvent { EventTime = DateTime.UtcNow }, null, EventCategories.AlarmingState));
            Assert.True(heard.TryTake(out var alarm, 5000));
            CoreEventController.GenerateCoreEventOnServer(CoreEvent.CreateChannelEvent(Entrance, new RawEvent { EventTime = DateTime.UtcNow }, null, EventCategories.DataEvent));
            Assert.True(heard.TryTake(out var data, 5000));
            PluginToolSet.Instance.SetEventsHandler(subscriber, Entrance, null);

            Assert.True(alarm);
            Assert.False(data);
        }
    }
}
