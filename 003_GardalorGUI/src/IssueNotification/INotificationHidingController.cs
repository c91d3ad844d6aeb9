/*
 * Starts or stops hiding a notification by its Guid, or stops hiding all of them; an event signals
 * when a notification is due to be hidden.
 */
using System;

namespace Gardalor.GUI.IssueNotification
{
	internal interface INotificationHidingController
	{
		event EventHandler<TimeToHideHasComeEventArgs> TimeToHideHasCome;
		void BeginHidingNotification(Guid notificationId);
		void StopHidingNotification(Guid notificationId);
		void StopHidingAllNotifications();
	}
}
