/*
 * Handles a missed alarm in two independent steps. It raises OnMissedAlarmReceived when
 * notifications are enabled, and when the alarm asks for unified log events, it sends a
 * LostAlarmEvent for the alarm's channel to the server as a core event.
 */
using System;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using Gardalor.RealTimeFrameProviding.SaveableEvents.UserActions;

namespace Gardalor.GUI
{
    public class MissedAlarmController
    {
        public event Action OnMissedAlarmReceived;
        public bool IsMissedAlarmNotificationEnabled { get; set; }

        public void AddAlarm(AlarmInfo alarmInfo)
        {
            if (IsMissedAlarmNotificationEnabled)
            {
                OnMissedAlarmReceived?.Invoke();
            }

            if (alarmInfo.GenerateUnifiedLogEvents)
            {
                var coreEvent = alarmInfo.CoreEvent;
                var channelId = alarmInfo.ChannelId;
                var rawEvent = coreEvent.RawEvent;
                // The raw event's type GUID identifies which kind of event was lost.
                var rawEventGuid = rawEvent.GetType().GUID;
                // Null unless the raw event is a user scenario event, in which case the scenario
                // name is used.
                var iconId = (rawEvent as UserScenariosEvent)?.UserScenario.Name;
                var lostAlarmEvent = new LostAlarmEvent(rawEventGuid, iconId);
                var eventInit = Support.InitiatorProvider.GetInitiator();
                var alarmEvent = CoreEvent.CreateChannelEvent(channelId, lostAlarmEvent, eventInit);
                CoreEventController.GenerateCoreEventOnServer(alarmEvent);
            }
        }
    }
}
