using System;
using System.Windows;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.RealTimeFrameProviding {
	/// <summary>
	/// Событие, связанное с конкретным кадром видеоинформации.
	/// </summary>
	[Serializable]
	public abstract class RawChEv_VideoEvent : RawChannelEvent {

		/// <summary>
		/// Идентификатор кадра, с которым так или иначе связано событие
		/// </summary>
		public FrameId frameId;

		/// <summary>
		/// Создает событие, связанное с конкретным кадром видеоинформации.
		/// </summary>
		/// <param name="frameId">Id кадра, с которым связано событие</param>
		/// <param name="eventTime">Время события</param>
		public RawChEv_VideoEvent(FrameId frameId, DateTime eventTime) {
			EventTime = eventTime;
			this.frameId = frameId;
		}
		
		public RawChEv_VideoEvent(RawVideoFrame frame) : 
			this(frame.Id, frame.TimeStamp) {
		}
	}
}
