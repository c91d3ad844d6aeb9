/*
 * MS ADPCM sound frame. It defaults to 8000 samples/s, mono and 16 bits, and the bitrate is never
 * set, so it stays zero.
 */
using System;

namespace Gardalor.RealTimeFrameProviding {
	[Serializable]

	public class RawMSADPCMFrame : RawSoundFrame {

		public RawMSADPCMFrame() { }
		/// <summary>
		/// Wraps the given array without copying it. The optional parameters come in the order
		/// channels, then bits per sample.
		/// </summary>
		public RawMSADPCMFrame(byte[] data, int samplesrate = 8000, int channels = 1, int bitsPerSample = 16) {
			Data = data.AsReusableArray();
			this.samplesRate = samplesrate;
			this.bitsPerSample = bitsPerSample;
			this.channels = channels;
		}
		public RawMSADPCMFrame(IReferencedBytes refBytes, int samplesrate = 8000, int channels = 1, int bitsPerSample = 16) {
			Data = refBytes.CreateReusableArray();
			this.samplesRate = samplesrate;
			this.bitsPerSample = bitsPerSample;
			this.channels = channels;
		}
	}
}
