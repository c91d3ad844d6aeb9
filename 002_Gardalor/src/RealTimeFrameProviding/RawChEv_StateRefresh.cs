using System;
using Gardalor.RealTimeFrameProviding; // RawChannelEvent

namespace Gardalor.RealTimeFrameProviding {
	/// <summary>
	/// Событие, указующее на обновление какой-либо информации о камере.
	/// </summary>
	[Serializable]
    public class RawChEv_StateRefresh : RawChannelEvent {

        public override EventArchiveSaveMode SaveMode {
            get { return EventArchiveSaveMode.None; }
        }
    }
}
