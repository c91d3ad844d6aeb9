using System;
using System.Collections.Generic;
using Gardalor.Archiving;
using Gardalor.GUI;
using Gardalor.RealTimeFrameProviding;
using Server;
using Xunit;

namespace Gardalor.Tests
{
    public class UnifiedLogLiveEventsTests
    {
        [Fact]
        public void JournalGetsTheEventsSentToTheServerLiveAndKeepsOnlyTheSelectedChannels()
        {
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
            server.ConfigController.SetCommonConfig(server.Configuration.CommonConfig);
            var entrance = Guid.Parse("04456930-cb02-4b12-9e0f-7f15c7b89d8e");
            var parking = Guid.Parse("4a9f0377-5231-4493-b9d1-10dc77e4dcd1");
            var helper = new UnifiedLogHelper(null, null, server.ConfigController, server.ArchiveEventsReader, null, null, null);
            var subscriberId = Guid.NewGuid();
            var channelEvents = new DataQueue<CoreEvent>(200);
            var systemEvents = new List<CoreEvent>();
            foreach (var channelId in new[] { entrance, parking })
                server.RtChannelsProvider.GetRealTimeCameraChannel(channelId).AttachEventQueue(subscriberId, channelEvents, null, ChannelEventTypes.NewEvent);
            EventProvider.SubscribeSystemEvent(subscriberId, (sender, args) => systemEvents.Add(args.ChEvent));
            try
            {
                CoreEventController.GenerateCoreEventOnServer(CoreEvent.CreateChannelEvent(parking, new RawEvent { EventTime = DateTime.UtcNow },
                    Support.InitiatorProvider.GetInitiator(), EventCategories.Common));
                CoreEventController.GenerateCoreEventOnServer(CoreEvent.CreateSystemEvent(new EnterUnifiedLogEvent(), Support.InitiatorProvider.GetInitiator()));
            }
            finally
            {
                EventProvider.UnsubscribeSystemEvent(subscriberId);
                foreach (var channelId in new[] { entrance, parking })
                    server.RtChannelsProvider.GetRealTimeCameraChannel(channelId).DetachEventQueue(subscriberId);
            }

            var entranceOnly = new UnifiedLogEventsSearchParams(
                SelectedItemsStrict<Guid>.CreateStrictSelective(new[] { entrance }),
                SelectedItems<EventCategories>.CreateAll(), SelectedItemsStrict<Guid>.CreateStrictSelective(new Guid[0]),
                null, null, SelectedItems<EventInitiatorTypes>.CreateAll(), SelectedItems<Guid>.CreateAll(), false, 0, 100,
                typeAndCategoryComparisonType: ComparisonType.Or);
            var channelEvent = channelEvents.Dequeue(0);
            Assert.Equal(parking, channelEvent.ChannelId);
            Assert.Null(channelEvents.Dequeue(0));
            Assert.False(helper.IsCorrectEventForRealTime(entranceOnly, channelEvent));
            var systemEvent = Assert.Single(systemEvents);
            Assert.IsType<EnterUnifiedLogEvent>(systemEvent.SystemEvent);
            Assert.True(helper.IsCorrectEventForRealTime(entranceOnly, systemEvent));
        }
    }
}
