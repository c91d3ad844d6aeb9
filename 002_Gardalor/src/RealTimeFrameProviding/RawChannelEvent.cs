using System;
using System.Windows;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.RealTimeFrameProviding {
	[Serializable]
	public abstract class RawChannelEvent {

		/// <summary>
		/// Time event in UTC
		/// </summary>
		public DateTime EventTime;

		/// <summary>
		/// Пользовательский комментарий к этому событию.
		/// </summary>
		public string Comment;

		/// <summary>
		/// Показывает, является ли это событие локальным.
		/// </summary>
		public bool IsLocal = false;

		/// <summary>
		/// Режим сохранения события в архиве
		/// </summary>
		public abstract EventArchiveSaveMode SaveMode { get; }

		public bool Save = true;

		/// <summary>
		/// Создаёт событие и присваивает ему
		/// текущее время.
		/// </summary>
		public RawChannelEvent() {
			EventTime = DateTime.UtcNow;
		}
	}
}
