using System;

namespace Gardalor.RealTimeFrameProviding {
	/// <summary>
	/// Raw frame represents a recieved video/sound/etc frame.
	/// </summary>
	[Serializable]
	public abstract class RawFrame {

		/// <summary>
		/// Unique packet id
		/// </summary>
		public FrameId Id;              // идентификатор пакета

		/// <summary>
		/// Timestamp event time in UTC
		/// </summary>
		public DateTime TimeStamp;      // Время события в формате UTC

		/// <summary>
        /// Идентификаторы кадров, необходимых для декодирования этого
		/// </summary>
		public FrameId[] Dependencies;	// индентификаторы кадров, необходимых для декодирования этого

        /// <summary>
        /// Устанавливает список кадров, нужных для декодирования данного
        /// </summary>
        /// <param name="frames"></param>
        public void SetDependencies(RawFrame[] frames)
        {
            if(frames != null && frames.Length > 0) {
                Dependencies = new FrameId[frames.Length];

                for(int i = 0; i < Dependencies.Length; i++) {

                    if(frames[i] != null) {
                        Dependencies[i] = frames[i].Id;
                    }
                }
            }
        }

        /// <summary>
        /// Binary frames body
        /// </summary>
        [NonSerialized]
        public ReusableArray<byte> Data;                // само тело кадра

        /// <summary>
        /// Id of the frame this one follows in its dependency chain
        /// </summary>
        public FrameId? PrevFrameId;

        public ReusableArray<byte> UndecodedData
        {
            get { return Data; }
        }

        public FrameTypes FrameType
        {
            get { return this is RawVideoFrame ? FrameTypes.Picture : this is RawSoundFrame ? FrameTypes.Sound : FrameTypes.Undefined; }
        }

        public virtual FrameEncodingFormats EncodingFormat
        {
            get
            {
                switch (this)
                {
                    case RawMJPEGFrame _: return FrameEncodingFormats.MJPEG;
                    case RawMPEG4_I_Frame _: return FrameEncodingFormats.MPEG4_I;
                    case RawMPEG4_P_Frame _: return FrameEncodingFormats.MPEG4_P;
                    case RawH264_I_Frame _: return FrameEncodingFormats.H264_I;
                    case RawH264_P_Frame _: return FrameEncodingFormats.H264_P;
                    case RawAACFrame _:
                    case RawRTPAACFrame _: return FrameEncodingFormats.AAC;
                    case RawPCMFrame _: return FrameEncodingFormats.PCM;
                    case RawG711AFrame _:
                    case RawG711AFrameEx _: return FrameEncodingFormats.G711A;
                    case RawG711UFrame _:
                    case RawG711UFrameEx _: return FrameEncodingFormats.G711U;
                    case RawG7221Frame _: return FrameEncodingFormats.G72221;
                    case RawG726Frame _: return FrameEncodingFormats.G726;
                    case RawG729AFrame _: return FrameEncodingFormats.G729A;
                    case RawGSMAMRFrame _: return FrameEncodingFormats.GSMAMR;
                    case RawIMAFrame _: return FrameEncodingFormats.IMA;
                    case RawMSADPCMFrame _: return FrameEncodingFormats.MSADPCM;
                    default: return FrameEncodingFormats.Undefined;
                }
            }
        }

	};
};
