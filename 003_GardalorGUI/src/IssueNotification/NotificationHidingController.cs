/*
 * Raises TimeToHideHasCome for a notification seven seconds after BeginHidingNotification, using
 * one timer per id kept in a concurrent dictionary. The timer callback removes and disposes its
 * own timer before raising the event, so each begun hide fires once. The stop methods cancel
 * pending hides.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Gardalor.GUI.IssueNotification
{
	/// <summary>
	/// Контроллер "прячет" сообщение через время
	/// </summary>
	/// <remarks>Никакие обработчики не навешивает, они навешиваются снаружи</remarks>
	internal class NotificationHidingController : INotificationHidingController
	{
		private readonly ConcurrentDictionary<Guid, Timer> _timers = new ConcurrentDictionary<Guid, Timer>();

		#region Implementation of INotificationHidingController

		public event EventHandler<TimeToHideHasComeEventArgs> TimeToHideHasCome;

		public void BeginHidingNotification(Guid notificationId)
		{
			var interval = TimeSpan.FromSeconds(7);
			// The period equals the due time, but the first tick disposes the timer, so it fires
			// only once.
			var timer = new Timer(OnTimerEllapsed, notificationId, interval, interval);
			
			_timers.TryAdd(notificationId, timer);
		}
		public void StopHidingNotification(Guid notificationId)
		{
			if (!_timers.TryRemove(notificationId, out var timer))
				return;

			timer.Dispose();
		}

		public void StopHidingAllNotifications()
		{
			foreach (var timer in _timers.Values)
				timer.Dispose();
			_timers.Clear();
		}

		#endregion

		/// <summary>
		/// The callback runs on a thread-pool thread, so TimeToHideHasCome handlers are invoked off
		/// the UI thread.
		/// </summary>
		private void OnTimerEllapsed(object notificationIdObject)
		{
			var notificationId = (Guid) notificationIdObject;

			StopHidingNotification(notificationId);

			var eventArgs = new TimeToHideHasComeEventArgs(notificationId);
			TimeToHideHasCome?.Invoke(this, eventArgs);
		}
	}
}
