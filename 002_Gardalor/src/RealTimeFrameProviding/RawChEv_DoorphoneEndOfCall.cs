using System;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.RealTimeFrameProviding {

	/// <summary>
	/// Данное событие возникает при окончании вызова видеодомофона.
	/// </summary>
	[Serializable]
	[System.Runtime.InteropServices.Guid("A5661F49-802A-4C4C-9931-B9D8346A3618")]
	public class RawChEv_DoorphoneEndOfCall : RawChannelEvent {

        public override EventArchiveSaveMode SaveMode {
            get { return EventArchiveSaveMode.None; }
		}
	}
}
