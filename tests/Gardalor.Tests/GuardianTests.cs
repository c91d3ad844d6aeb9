using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using Gardalor.Config;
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

        private static void SendMotionToServer(Guid channelId)
        {
            var motion = new MotionDetectionEvent { EventTime = DateTime.UtcNow };
            CoreEventController.GenerateCoreEventOnServer(CoreEvent.CreateChannelEvent(channelId, motion, Support.InitiatorProvider.GetInitiator()));
        }

        [Fact]
        public void ServerAlarmEventOfAGuardedChannelRaisesAnAlarmAndTheMissedAlarmNotice()
        {
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
            server.ConfigController.SetCommonConfig(server.Configuration.CommonConfig);
            var missedAlarmController = new MissedAlarmController { IsMissedAlarmNotificationEnabled = true };
            int missed = 0;
            missedAlarmController.OnMissedAlarmReceived += () => Interlocked.Increment(ref missed);
            var alarms = new BlockingCollection<AlarmInfo>();
            var guardian = new Guardian(null, new Gardalor.Config.ChannelsConfigReader(server.ConfigController), server.RtChannelsProvider, false, false, 0, false, null);
            guardian.ChannelEventReceived += guardian.ProcessEvent;
            guardian.SetGuardChannels(new List<Guid> { Entrance }, true);
            guardian.SetMissedAlarmLog(missedAlarmController);
            guardian.IncomingAlarmEvent += (s, a) => alarms.Add(a);
            try
            {
                SendMotionToServer(Parking);
                SendMotionToServer(Entrance);
                Assert.True(alarms.TryTake(out AlarmInfo alarm, 5000));
                Assert.Equal(Entrance, alarm.ChannelId);
                Assert.Equal(1, missed);

                guardian.SetGuardChannels(new List<Guid> { Parking });
                SendMotionToServer(Entrance);
                SendMotionToServer(Parking);
                Assert.True(alarms.TryTake(out alarm, 5000));
                Assert.Equal(Parking, alarm.ChannelId);
                Assert.Equal(2, missed);
            }
            finally
            {
                guardian.Dispose();
            }
        }

        private class UiThreadContext : SynchronizationContext
        {
            public readonly BlockingCollection<Action> Posted = new BlockingCollection<Action>();

            public override void Post(SendOrPostCallback callback, object state)
            {
                Posted.Add(() => callback(state));
            }
        }

        [Fact]
        public void AutoAcceptEndsTheAlarmOnlyThroughTheThreadThatMadeTheGuardian()
        {
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
            server.ConfigController.SetCommonConfig(server.Configuration.CommonConfig);
            var ui = new UiThreadContext();
            SynchronizationContext previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(ui);
            var guardian = new Guardian(null, new Gardalor.Config.ChannelsConfigReader(server.ConfigController), server.RtChannelsProvider, false, true, 1, false, null);
            SynchronizationContext.SetSynchronizationContext(previous);
            guardian.ChannelEventReceived += guardian.ProcessEvent;
            guardian.SetGuardChannels(new List<Guid> { Entrance }, true);
            using (guardian)
            {
                SendMotionToServer(Entrance);
                Action work;
                while (guardian.Alarms.Count == 0 && ui.Posted.TryTake(out work, 5000))
                    work();
                Assert.Single(guardian.Alarms);

                Assert.False(SpinWait.SpinUntil(() => guardian.Alarms.Count == 0, 2000));
                while (guardian.Alarms.Count > 0 && ui.Posted.TryTake(out work, 5000))
                    work();
                Assert.Empty(guardian.Alarms);
            }
        }

        [Fact]
        public void AcceptingTheAlarmsOnLeavingEndsEveryRaisedAlarm()
        {
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
            server.ConfigController.SetCommonConfig(server.Configuration.CommonConfig);
            var alarms = new BlockingCollection<AlarmInfo>();
            var guardian = new Guardian(null, new Gardalor.Config.ChannelsConfigReader(server.ConfigController), server.RtChannelsProvider, false, false, 0, false, null);
            guardian.ChannelEventReceived += guardian.ProcessEvent;
            guardian.SetGuardChannels(new List<Guid> { Entrance, Parking }, true);
            guardian.IncomingAlarmEvent += (s, a) => alarms.Add(a);
            try
            {
                SendMotionToServer(Entrance);
                SendMotionToServer(Parking);
                Assert.True(alarms.TryTake(out _, 5000) && alarms.TryTake(out _, 5000));
                Assert.Equal(2, guardian.Alarms.Count);

                guardian.AcceptAlarms();

                Assert.Empty(guardian.Alarms);
            }
            finally
            {
                guardian.Dispose();
            }
        }
    }
}
