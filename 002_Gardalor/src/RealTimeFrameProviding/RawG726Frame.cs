using System;
using Gardalor;

namespace Gardalor.RealTimeFrameProviding {
	/// <summary>
	/// Класс, соответствующий аудиофрейму в формате G726. Позволяет осуществлять трансляцию и запись
	/// звука в этом формате.
	/// </summary>
	[Serializable]
	public class RawG726Frame : RawSoundFrame {
		/// <summary>
		/// Порядок следования бит в упакованных в этот фрейм данных.
		/// </summary>
		GBitOrder bitOrder;

		public RawG726Frame() { }

		public RawG726Frame(IReferencedBytes refBytes, int bitrate, GBitOrder bitorder, int samplesrate) {
			Data = refBytes.CreateReusableArray();
			samplesRate = samplesrate;
			bitsPerSample = 16;
			channels = 1;
			this.bitrate = bitrate;
			bitOrder = bitorder;
		}

		// частота дискретизации по умолчанию - 8000
		public RawG726Frame(IReferencedBytes refBytes, int bitrate, GBitOrder bitorder) {
			Data = refBytes.CreateReusableArray();
			samplesRate = 8000;
			bitsPerSample = 16;
			channels = 1;
			this.bitrate = bitrate;
			bitOrder = bitorder;
		}

		// частота дискретизации по умолчанию - 8000
		public RawG726Frame( byte[] data, int bitrate, GBitOrder bitorder) {
			Data =data.AsReusableArray();
			samplesRate = 8000;
			bitsPerSample = 16;
			channels = 1;
			this.bitrate = bitrate;
			bitOrder = bitorder;
		}

		public RawG726Frame( byte[] data, int bitrate, GBitOrder bitorder, int samplesrate) {
			Data =data.AsReusableArray();
			samplesRate = samplesrate;
			bitsPerSample = 16;
			channels = 1;
			this.bitrate = bitrate;
			bitOrder = bitorder;
		}

        /// <summary>
		/// Порядок бит в упакованных в этот фрейм данных.
		/// </summary>
		public GBitOrder BitOrder {
			get { return bitOrder; }
			set { bitOrder = value; }
		}
		
		/// <summary>
		/// Гранулярность фрейма - минимальный размер блока данных, который может быть декодирован независимо.
		/// </summary>
		/// <returns> Гранулярность - целое число - размер блока данных</returns>
		public static int Granularity() {
			return 8;
		}
	}
}
