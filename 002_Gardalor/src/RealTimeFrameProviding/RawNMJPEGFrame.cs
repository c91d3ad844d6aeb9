using System;

namespace Gardalor.RealTimeFrameProviding {
	/// <summary>
	/// Фрейм Motion-JPEG в Gardalor.
	/// </summary>
	[Serializable]
	public class RawNMJPEGFrame : RawMJPEGFrame {
		public RawNMJPEGFrame() { }
		public RawNMJPEGFrame(IReferencedBytes data) {
			Data = data.CreateReusableArray();
		}
	}
}
