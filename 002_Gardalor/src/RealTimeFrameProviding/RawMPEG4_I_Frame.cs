using System;

namespace Gardalor.RealTimeFrameProviding {
	/// <summary>
	/// Helper abstract class for MPEG4 support.
	/// </summary>
	[Serializable]
	public abstract class RawMPEG4_Frame : RawVideoFrame {
	}

	/// <summary>
	/// Represents MPEG4 video I-frame in Gardalor raw frames hierarchy
	/// </summary>
	[Serializable]
	public class RawMPEG4_I_Frame : RawMPEG4_Frame {

		/// <summary>
		/// Если поле содержит корректные данные - то этот кадр с самого начала инициализировал поток
		/// (для конечного потребителя) - длина не-нулевая
		/// </summary>
		public byte[] SpecInitData;

		public RawMPEG4_I_Frame() { }

		public RawMPEG4_I_Frame(IReferencedBytes refBytes) {
			Data = refBytes.CreateReusableArray();
		}

	}
}
