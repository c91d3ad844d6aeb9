namespace Gardalor.OutputSound {

	/// <summary>
	/// Абстракция кодека вывода звука
	/// </summary>
	public abstract class OutputSoundCodec {

		/// <summary>
		/// Частота дискретизации аудио.
		/// </summary>
		public int SamplesRate {
			get { return _samplesRate; }
		}

		/// <summary>
		/// Количество бит на сэмпл.
		/// </summary>
		public int BitsPerSample {
			get { return _bitsPerSample; }
		}

		/// <summary>
		/// Количество аудиоканалов.
		/// </summary>
		public int Channels {
			get { return _channels; }
		}

		/// <summary>
		/// Желаемый размер порции сжатого звука для передачи.
		/// </summary>
		public int DesiredCompressedPortionSize {
			get { return _desiredCompressedPortionSize; }
		}

		protected OutputSoundCodec() { }

		#region Общее хранилище свойств

		protected int _samplesRate;     // частота дискретизации
		protected int _bitsPerSample;   // битность
		protected int _channels;        // количество каналов

		/// <summary>
		/// Желаемый размер порции сжатого звука.
		/// </summary>
		protected int _desiredCompressedPortionSize;

		#endregion

	}
}
