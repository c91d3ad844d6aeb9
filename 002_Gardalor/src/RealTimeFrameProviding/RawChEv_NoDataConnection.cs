using System;

using System.Runtime.InteropServices;

using Gardalor.RealTimeFrameProviding;

namespace Gardalor.RealTimeFrameProviding {

	/// <summary>
	/// Событие, сигнализирующее об отсутствии соединения на данные.
	/// </summary>
	[Serializable]
	[Guid("E37AC864-824F-4848-BC25-7DC87FB145C7")]
    [EventLocalizedNameGUI("ObriRio.NoDataConnectionEvent")]

	public class RawChEv_NoDataConnection : RawChannelEvent {

		/// <summary>
		/// Указывает на те потоки камеры, на которые отсутствует соединение
		/// </summary>
        public ChannelStreamTypes StreamTypesMask;

        public override EventArchiveSaveMode SaveMode {
            get { return EventArchiveSaveMode.None; }
		}
	}
}
