using System;
using System.Runtime.InteropServices;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.RealTimeFrameProviding {

	/// <summary>
	/// Событие, сигнализирующее о длительном отсутсвии соединения на данные.
	/// </summary>
	[Serializable]
	[Guid("EC94AD4B-6DF0-4CD7-B2F7-9B4EFF7E6413")]
    [EventLocalizedNameGUI("ObriRio.ContiniousNoConnectionEvent")]
    [EventGeneratesAlarmByDefault]

	public class RawChEv_ContiniousNoConnection : RawChannelEvent {

		/// <summary>
		/// Длительность отсутствия соединения в секундах
		/// </summary>
		[EventFieldNameGUI("Длительность обрыва в секундах")]
		[EventFieldOptions(60, true)]
		[EventFieldSaveable(0, false)]
		public int DurationInSeconds;

        public ChannelStreamTypes StreamTypesMask;

        public override EventArchiveSaveMode SaveMode {
            get { return EventArchiveSaveMode.None; }
        }
	}
}
