/*
 * Archive marker event whose only data is the EventType Guid, saved as field 0. It is saved in
 * Basic mode, and its attributes link it to the "basic" event database name.
 */
using System;
using System.Runtime.InteropServices;

using Gardalor.RealTimeFrameProviding;

namespace Gardalor.RealTimeFrameProviding {

	/// <summary>
	/// Общий тип маркерных событий для архива
	/// </summary>
	[Serializable]
	[Guid("00000000-0000-0000-0000-000000000010")]
    [EventDatabaseName("basic")]
    [EventGenerationFrequency(EventGenerationFrequencyMode.Middle)]
	public class RawArchive_BasicTableEvent : RawChannelEvent {

		/// <summary>
		/// Тип события.
		/// </summary>
		[EventFieldSaveable(0, false)]
		[EventFieldLocalizedNameGUI("ObriRio.BasicTableId")]
		public Guid EventType;

        public override EventArchiveSaveMode SaveMode {
            get { return EventArchiveSaveMode.Basic; }
		}
	}
}
