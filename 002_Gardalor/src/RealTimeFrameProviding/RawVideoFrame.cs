using System;

namespace Gardalor.RealTimeFrameProviding {

	/// <summary>
	/// Any kind of frame containing video...
	/// </summary>
	[Serializable]
	public abstract class RawVideoFrame : RawFrame {
	}
}
