using System;

namespace Gardalor.RealTimeFrameProviding {

	/// <summary>
	/// Событие, которое предназначается только для одного клиента.
	/// </summary>
	[Serializable]
	public abstract class RawTargetedEvent : RawChannelEvent {

		/// <summary>
		/// Идентификатор получателя события
		/// </summary>
		public int ClientId;

		/// <summary>
		/// Необходимо указать получателя события
		/// </summary>
		public RawTargetedEvent(int clientId) {
			ClientId = clientId;
		}
	}
}
