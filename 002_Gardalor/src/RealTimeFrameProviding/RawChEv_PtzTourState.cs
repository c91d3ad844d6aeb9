using System;

using Gardalor.RealTimeFrameProviding; //базовый класс RawChannelEvent

namespace Gardalor.RealTimeFrameProviding {
	/// <summary>
	/// Состояние камеры с поддержкой PTZ-тура.
	/// </summary>
	[Serializable]
    public class RawChEv_PtzTourState : RawChannelEvent {

		/// <summary>
		/// Идентификатор текущего тура
		/// </summary>
        public Guid TourId;

        public RawChEv_PtzTourState(Guid tourId) {
            TourId = tourId;
        }

        public override EventArchiveSaveMode SaveMode {
            get { return EventArchiveSaveMode.None; }
        }
    }
}
