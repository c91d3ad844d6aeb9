using System;

namespace Gardalor.RealTimeFrameProviding {

	/// <summary>
	///  Represents H264 video P-frame in Gardalor raw frames hierarchy
	/// </summary>
	[Serializable]
	public class RawH264_P_Frame : RawH264Frame {
		public RawH264_P_Frame() { }

		public RawH264_P_Frame(IReferencedBytes refBytes) {
			Data = refBytes.CreateReusableArray();
		}

		public RawH264_P_Frame(byte[] data) {
			Data = data.AsReusableArray();
		}
	}
}
