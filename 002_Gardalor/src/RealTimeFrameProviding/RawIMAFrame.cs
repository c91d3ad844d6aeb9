using System;
using System.Windows;

namespace Gardalor.RealTimeFrameProviding {
	/// <summary>
	/// Фрейм с звуком, закодированным согласно спецификации IMA
	/// </summary>
	[Serializable]
	public class RawIMAFrame : RawSoundFrame {
		/// <summary>
		/// Used in deserialization only
		/// </summary>
		public RawIMAFrame() { }

		public RawIMAFrame(IReferencedBytes refBytes, int samplesrate, int bitspersample, int channels) {
			Data = refBytes.CreateReusableArray();
			samplesRate = samplesrate;
			bitsPerSample = bitspersample;
			this.channels = channels;
		}

		public RawIMAFrame(byte[] data, int samplesrate, int bitspersample, int channels) {
			Data = data.AsReusableArray(); 
			samplesRate = samplesrate;
			bitsPerSample = bitspersample;
			this.channels = channels;
		}
	}
}
