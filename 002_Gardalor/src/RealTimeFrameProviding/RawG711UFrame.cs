/*
 * G.711 µ-law sound frame with fixed values: 8000 samples/s, 16 bits, mono, 64000 bit/s. The empty
 * constructor leaves these at zero and Data null.
 */
using System;

namespace Gardalor.RealTimeFrameProviding {
	[Serializable]
	public class RawG711UFrame : RawSoundFrame {

		public RawG711UFrame(){ }

		public RawG711UFrame(IReferencedBytes refBytes) {
			Data = refBytes.CreateReusableArray();
			samplesRate = 8000;
			bitsPerSample = 16;
			channels = 1;
			bitrate = 64000;
		}

		public RawG711UFrame(byte[] data) {
			Data = data.AsReusableArray(); 
			samplesRate = 8000;
			bitsPerSample = 16;
			channels = 1;
			bitrate = 64000;
		}

		public static int Granularity() {
			// At 64000 bit/s (8000 bytes per second) this gives 80 bytes, which is 10 ms of audio.
			return 8 * 10;
		}
	}
}
