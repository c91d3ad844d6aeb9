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

	};
};
