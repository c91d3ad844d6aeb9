using System;
using System.Collections.Generic;
using Gardalor.GUI;
using Gardalor.RealTimeFrameProviding;
using Server;
using Xunit;

namespace Gardalor.Tests
{
    [Collection(ServerStandInTests.Collection)]
    public class GuardianTests
    {
        private static readonly Guid Entrance = new Guid("04456930-cb02-4b12-9e0f-7f15c7b89d8e");
        private static readonly Guid Parking = new Guid("4a9f0377-5231-4493-b9d1-10dc77e4dcd1");

        [EventGeneratesAlarmByDefault]
        private class AlarmingEvent : RawEvent
        {
        }

        private class QuietEvent : RawEvent
        {
        }

        private static CoreEvent Event(Guid channelId, RawEvent rawEvent)
        {
            return CoreEvent.CreateChannelEvent(channelId, rawEvent, new EventInitiator());
        }

        [Fact]
        public void AlarmingEventOfGuardedChannelRaisesAlarmAndGoesToMissedLogWhenNoGridShowsIt()
        {
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
            var guardian = new Guardian(null, server.ChannelsConfigReader, server.RtChannelsProvider, false, false, 0, false, null);
            var missedAlarmController = new MissedAlarmController { IsMissedAlarmNotificationEnabled = true };
            int missed = 0;
            missedAlarmController.OnMissedAlarmReceived += () => missed++;
            guardian.SetMissedAlarmLog(missedAlarmController);
            var added = new List<Guid>();
            var removed = new List<Guid>();
            var alarms = new List<AlarmInfo>();
            guardian.ChannelAdded += (s, e) => added.Add(e.Value);
            guardian.ChannelRemoved += (s, e) => removed.Add(e.Value);
            guardian.IncomingAlarmEvent += (s, alarm) => alarms.Add(alarm);

            guardian.SetGuardChannels(new List<Guid> { Entrance, Guid.NewGuid() });
            Assert.Equal(new[] { Entrance }, added);

            guardian.ProcessEvent(Event(Entrance, new QuietEvent()));
            guardian.ProcessEvent(Event(Parking, new AlarmingEvent()));
            Assert.Empty(alarms);

            guardian.ProcessEvent(Event(Entrance, new AlarmingEvent()));
            AlarmInfo alarm = Assert.Single(alarms);
            Assert.Equal(Entrance, alarm.ChannelId);
            Assert.IsType<AlarmingEvent>(alarm.CoreEvent.RawEvent);
            Assert.Equal(1, missed);

            guardian.SetGuardChannels(new List<Guid>());
            Assert.Equal(new[] { Entrance }, removed);
            guardian.ProcessEvent(Event(Entrance, new AlarmingEvent()));
            Assert.Single(alarms);
        }
    }
}
