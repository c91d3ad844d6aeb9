using System;

namespace Gardalor.RealTimeFrameProviding {
	/// <summary>
	/// Базовый класс аудиофрейма.
	/// </summary>
	[Serializable]
	public abstract class RawSoundFrame : RawFrame {

		protected int samplesRate;      // частота дискретизации
		protected int bitsPerSample;    // битность
		protected int channels;			// количество каналов
		protected int bitrate;			// битрейт

		/// <summary>
		/// Количество бит на один сэмпл.
		/// </summary>
		public int BitsPerSample {
			get { return bitsPerSample; }
			set { bitsPerSample = value; }
		}

		/// <summary>
		/// Число сэмплов в секунду.
		/// </summary>
		public int SamplesPerSecond {
			get { return samplesRate; }
			set { samplesRate = value; }
		}

		/// <summary>
		/// Количество аудиоканалов в данном фрейме. Например, фрейм может содержать два канала стерео.
		/// </summary>
		public int Channels {
			get { return channels; }
			set { channels = value; }
		}

		/// <summary>
		/// Битрейт исходного аудиосигнала в битах в секунду.
		/// </summary>
		public int Bitrate {
			get { return bitrate; }
			set { bitrate = value; }
		}

		public bool IsEqualSoundParameters(RawSoundFrame other) {
			return other != null
				&& samplesRate == other.samplesRate
				&& bitsPerSample == other.bitsPerSample
				&& channels == other.channels;
		}
	}
}
