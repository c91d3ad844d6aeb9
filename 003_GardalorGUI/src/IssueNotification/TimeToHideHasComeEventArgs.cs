using System;

namespace Gardalor.GUI.IssueNotification
{
	/// <summary>
	/// Представляет событие о том, что пришло время спрятать сообщение
	/// </summary>
	internal class TimeToHideHasComeEventArgs
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="notificationId"></param>
		public TimeToHideHasComeEventArgs(Guid notificationId)
		{
			NotificationId = notificationId;
		}

		/// <summary>
		/// Идентификатор сообщения
		/// </summary>
		public Guid NotificationId { get; }
	}
}
