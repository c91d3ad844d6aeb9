using System;

namespace Gardalor.RealTimeFrameProviding {
	/// <summary>
	/// Represents MPEG4 video P-frame in Gardalor raw frames hierarchy
	/// </summary>
	[Serializable]
	public class RawMPEG4_P_Frame : RawMPEG4_Frame {

		public RawMPEG4_P_Frame() { }

		public RawMPEG4_P_Frame(IReferencedBytes refBytes) {
			Data = refBytes.CreateReusableArray();
		}

	}
}
