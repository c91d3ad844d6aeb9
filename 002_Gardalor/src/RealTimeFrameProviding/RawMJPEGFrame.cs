using System;

namespace Gardalor.RealTimeFrameProviding {
	/// <summary>
	/// Represents MJPEG video frame in Gardalor raw frames hierarchy
	/// </summary>
	[Serializable]
	public class RawMJPEGFrame : RawVideoFrame {

		public RawMJPEGFrame() {}
		public RawMJPEGFrame(IReferencedBytes refBytes) {
			Data = refBytes.CreateReusableArray();
		}
		public RawMJPEGFrame(byte[] data) {
			Data = data.AsReusableArray();
		}
	}
}
