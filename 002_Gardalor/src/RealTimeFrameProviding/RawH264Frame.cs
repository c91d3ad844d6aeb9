using System;

using Gardalor;

namespace Gardalor.RealTimeFrameProviding {

	/// <summary>
	///  Represents H264 base video frame in Gardalor raw frames hierarchy.
	/// </summary>
	[Serializable]
	public abstract class RawH264Frame : RawVideoFrame {
		/// <summary>
		/// Used in deserialization only
		/// </summary>
		public RawH264Frame() { }

		public RawH264Frame(byte[] data) {
			Data = data.AsReusableArray();
		}
	}

	/// <summary>
	/// Represents H264 video I-frame in Gardalor raw frames hierarchy
	/// </summary>
	[Serializable]
	public class RawH264_I_Frame : RawH264Frame {

		/// <summary>
		/// Если поле содержит корректные данные - то этот кадр с самого начала инициализировал поток (для конечного потребителя) - длина не-нулевая
		/// </summary>
		public byte[] SpecInitData;

		/// <summary>
		/// Used in deserialization only!
		/// </summary>
		public RawH264_I_Frame() { }

		public RawH264_I_Frame(IReferencedBytes refBytes) {
			Data = refBytes.CreateReusableArray();
		}
		public RawH264_I_Frame(byte[] data) {
			Data = data.AsReusableArray();
		}

	}
}
