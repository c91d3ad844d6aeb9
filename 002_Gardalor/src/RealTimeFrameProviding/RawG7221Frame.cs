using System;

namespace Gardalor.RealTimeFrameProviding {

	/// <summary>
	/// Класс, соответствующий аудиофрейму в формате G722.1.
	/// </summary>
	[Serializable]
	public class RawG7221Frame : RawSoundFrame {

		public RawG7221Frame() { }

		public RawG7221Frame(IReferencedBytes refBytes, int samplesrate, int bitrate) {
			Data = refBytes.CreateReusableArray();
			samplesRate = samplesrate;
			bitsPerSample = 16;
			channels = 1;
			this.bitrate = bitrate;
		}

		public RawG7221Frame(byte[] data, int samplesrate, int bitrate) {
			Data = data.AsReusableArray();
			samplesRate = samplesrate;
			bitsPerSample = 16;
			channels = 1;
			this.bitrate = bitrate;
		}

		/// <summary>
		/// Размер блока данных в байтах для заданного битрейта.
		/// </summary>
		public static int Granularity(int bitrate) {
			return bitrate / 50 / 8;
		}
	}
}
