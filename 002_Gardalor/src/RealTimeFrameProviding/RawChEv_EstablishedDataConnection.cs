using System;

namespace Gardalor.RealTimeFrameProviding {

	/// <summary>
	/// Событие, сигнализирующее об установлении соединения на данные.
	/// </summary>
	[Serializable]
	[System.Runtime.InteropServices.Guid("8EE14B08-FC12-4B0F-A11B-3C859D4F4848")]
    [EventLocalizedNameGUI("ObriRio.EtsablishedDataConnectionEvent")]

	public class RawChEv_EstablishedDataConnection : RawChannelEvent {
		
		/// <summary>
		/// Указывает на потоки, для которых было установлено соединение. 
		/// </summary>
        public ChannelStreamTypes StreamType;

        public override EventArchiveSaveMode SaveMode {
            get { return EventArchiveSaveMode.None; }
		}
	}
}
