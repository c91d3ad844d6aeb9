using System;
using System.Collections.Generic;
using Gardalor.GUI;
using Gardalor.RealTimeFrameProviding;
using Gardalor.RealTimeFrameProviding.SaveableEvents.UserActions;
using Gardalor.Scenario;
using Xunit;

namespace Gardalor.Tests
{
    public class MissedAlarmControllerTests
    {
        private class MotionEvent : RawEvent
        {
        }

        private static List<CoreEvent> SentFor(Guid channelId, Action action)
        {
            var sent = new List<CoreEvent>();
            Action<CoreEvent> handler = e =>
            {
                if (e.ChannelId == channelId)
                {
                    lock (sent)
                    {
                        sent.Add(e);
                    }
                }
            };
            CoreEventController.CoreEventGenerated += handler;
            try
            {
                action();
            }
            finally
            {
                CoreEventController.CoreEventGenerated -= handler;
            }
            return sent;
        }

        private static AlarmInfo Alarm(Guid channelId, RawEvent rawEvent, bool log)
        {
            return new AlarmInfo(channelId, CoreEvent.CreateChannelEvent(channelId, rawEvent, new EventInitiator()), "Motion", log);
        }

        [Fact]
        public void MissedAlarmIsSentToTheServerAsLostAlarmOfItsChannel()
        {
            var controller = new MissedAlarmController();
            Guid channelId = Guid.NewGuid();

            var sent = SentFor(channelId, () => controller.AddAlarm(Alarm(channelId, new MotionEvent(), true)));

            CoreEvent coreEvent = Assert.Single(sent);
            var lost = Assert.IsType<LostAlarmEvent>(coreEvent.RawEvent);
            Assert.Equal(typeof(MotionEvent).GUID, lost.AlarmEventTypeId);
            Assert.Null(lost.IconId);
        }

        [Fact]
        public void ScenarioAlarmNamesItsScenarioAsIcon()
        {
            var controller = new MissedAlarmController();
            Guid channelId = Guid.NewGuid();
            var scenario = new UserScenario { Id = Guid.NewGuid(), Name = "Lock the gate" };

            var sent = SentFor(channelId, () => controller.AddAlarm(Alarm(channelId, new UserScenariosEvent(scenario), true)));

            var lost = Assert.IsType<LostAlarmEvent>(Assert.Single(sent).RawEvent);
            Assert.Equal(typeof(UserScenariosEvent).GUID, lost.AlarmEventTypeId);
            Assert.Equal("Lock the gate", lost.IconId);
        }

        [Fact]
        public void NotificationIsRaisedOnlyWhenEnabled()
        {
            var controller = new MissedAlarmController();
            int raised = 0;
            controller.OnMissedAlarmReceived += () => raised++;
            Guid channelId = Guid.NewGuid();

            var sent = SentFor(channelId, () =>
            {
                controller.AddAlarm(Alarm(channelId, new MotionEvent(), false));
                controller.IsMissedAlarmNotificationEnabled = true;
                controller.AddAlarm(Alarm(channelId, new MotionEvent(), false));
            });

            Assert.Equal(1, raised);
            Assert.Empty(sent);
        }
    }
}
