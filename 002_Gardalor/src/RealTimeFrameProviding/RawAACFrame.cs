using System;

namespace Gardalor.RealTimeFrameProviding {
	/// <summary>
	/// Класс, описывающий фрейм с закодированным звуком в формате AAC
	/// </summary>
	[Serializable]
	public class RawAACFrame : RawSoundFrame {
		AACProfile profile;

		/// <summary>
		/// Initializes empty frame. Do not use unless you know exactly what you need this frame for.
		/// </summary>
		public RawAACFrame() { }

		/// <summary>
		/// Создает фрейм, содержащий AAC звук. Использует явные значения параметров звука.
		/// </summary>
		/// <param name="refBytes">Закодированный звук</param>
		/// <param name="profile">AAC профиль</param>
		/// <param name="samplesrate">Количество сэмплов в секунду</param>
		/// <param name="bitspersample">Количество бит на семпл</param>
		/// <param name="channels">Количество каналов</param>
		/// <param name="bitrate">Битрейт</param>
		public RawAACFrame(IReferencedBytes refBytes, AACProfile profile,
			            int samplesrate, int bitspersample,
			            int channels, int bitrate) {
				this.profile = profile;
				Data = refBytes.CreateReusableArray();
				samplesRate = samplesrate;
				bitsPerSample = bitspersample;
				this.channels = channels;
				this.bitrate = bitrate;
			}

		/// <summary>
		/// Создает фрейм AAC звука. Альтернативный вариант.
		/// </summary>
		/// <param name="data">Закодированный звук</param>
		/// <param name="profile">AAC профиль</param>
		/// <param name="samplesrate">Количество сэмплов в секунду</param>
		/// <param name="bitspersample">Количество бит на семпл</param>
		/// <param name="channels">Количество каналов</param>
		/// <param name="bitrate">Битрейт</param>
		public RawAACFrame(byte[] data, AACProfile profile,
			            int samplesrate, int bitspersample,
			            int channels, int bitrate) {
				this.profile = profile;
				Data = data.AsReusableArray();
				samplesRate = samplesrate;
				bitsPerSample = bitspersample;
				this.channels = channels;
				this.bitrate = bitrate;
			}

		/// <summary>
		/// AAC профиль фрейма.
		/// </summary>
		public AACProfile Profile {
			get { return profile; }
			set { profile = value; }
		}
	}
}
