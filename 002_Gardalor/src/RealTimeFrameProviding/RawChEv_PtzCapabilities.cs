using System;

namespace Gardalor.RealTimeFrameProviding {
	/// <summary>
	/// Возможности PTZ данной камеры
	/// </summary>
	[Serializable]
    public class RawChEv_PtzCapabilities : RawChannelEvent {

		/// <summary>
		/// Сведения о PTZ-возможностях камеры
		/// </summary>
        public readonly PtzCapabilities Capabilities;

        public RawChEv_PtzCapabilities(PtzCapabilities caps) {
            Capabilities = caps;
        }

        public override EventArchiveSaveMode SaveMode {
            get { return EventArchiveSaveMode.None; }
        }
    }
}
