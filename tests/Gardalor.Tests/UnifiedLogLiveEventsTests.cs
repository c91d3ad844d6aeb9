using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Archiving;
using Gardalor.GUI;
using Gardalor.RealTimeFrameProviding;
using Server;
using Xunit;

namespace Gardalor.Tests
{
    [Collection(ServerStandInTests.Collection)]
    public class UnifiedLogLiveEventsTests
    {
        [Fact]
        public void JournalAsUnifiedLogSetsItUpListsALiveSystemEventAndALostAlarm()
        {
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
            server.ConfigController.SetCommonConfig(server.Configuration.CommonConfig);
            var serverRoom = Guid.Parse("5db8890d-ad15-4578-a70d-07d12efb56eb");
            var helper = new UnifiedLogHelper(null, null, server.ConfigController, server.ArchiveEventsReader, null, null, null);
            helper.BuildChannelsTree(new ChannelTreeTests.Tree());
            helper.BuildEventsTree();
            helper.BuildInitiatorsTree();
            helper.BuildCategoriesTree();
            var options = new UnifiedLogEventsSearchParams(helper.GrubChannels(), helper.GrubEventCategories(), helper.GrubEvents(),
                null, null, helper.GrubInitiatorTypes(), helper.GrubEventInitiatorIds(), false);
            var subscriberId = Guid.NewGuid();
            var liveEvents = new DataQueue<CoreEvent>(200);
            var channels = server.ArchiveEventsReader.GetChannels();
            EventProvider.SubscribeSystemEvent(subscriberId, (sender, args) =>
            {
                if (helper.IsCorrectEventForRealTime(options, args.ChEvent))
                    liveEvents.Enqueue(args.ChEvent);
            });
            foreach (var channel in channels)
                server.RtChannelsProvider.GetRealTimeCameraChannel(channel.Id).AttachEventQueue(subscriberId, liveEvents, null, ChannelEventTypes.NewEvent);
            try
            {
                CoreEventController.GenerateCoreEventOnServer(CoreEvent.CreateSystemEvent(new EnterUnifiedLogEvent(),
                    Support.InitiatorProvider.GetInitiator(), EventCategories.ApplicationUI));
                new MissedAlarmController().AddAlarm(new AlarmInfo(serverRoom,
                    CoreEvent.CreateChannelEvent(serverRoom, new RawEvent { EventTime = DateTime.UtcNow }, new EventInitiator()), "Motion", true));
            }
            finally
            {
                EventProvider.UnsubscribeSystemEvent(subscriberId);
                foreach (var channel in channels)
                    server.RtChannelsProvider.GetRealTimeCameraChannel(channel.Id).DetachEventQueue(subscriberId);
            }

            var rows = new List<UnifiedLogListViewItem>();
            for (var coreEvent = liveEvents.Dequeue(0); coreEvent != null; coreEvent = liveEvents.Dequeue(0))
            {
                if (helper.IsCorrectEventForRealTime(options, coreEvent))
                    rows.Add(helper.GetUnifiedLogItem(coreEvent));
            }

            Assert.Equal(new[] { "EnterUnifiedLogEvent", "LostAlarmEvent" }, rows.Select(row => row.EventName).ToArray());
            Assert.Equal("Server room", rows[1].ChannelName);
        }
    }
}
