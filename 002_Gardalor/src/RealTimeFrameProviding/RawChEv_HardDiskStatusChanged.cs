using System;
using System.Runtime.InteropServices;

using Gardalor.RealTimeFrameProviding;

namespace Gardalor.RealTimeFrameProviding {
	/// <summary>
	/// Событие, возникающее в случае изменения состояния жесткого диска.
	/// </summary>
	[Serializable]
	[System.Runtime.InteropServices.Guid("0261EBEE-FE03-4A13-8327-1B62D3B6F9E5")]
	public class RawChEv_HardDiskStatusChanged : RawChannelEvent {

		/// <summary>
		/// Информация, описывающая жесткий диск
		/// </summary>
		public string DiskInfo;

		/// <summary>
		/// Номер жесткого диска
		/// </summary>
		public int DiskNumber;

		/// <summary>
		/// Код статуса жесткого диска.
		/// </summary>
		public int CodeStatus;

		public RawChEv_HardDiskStatusChanged(string diskInfo, int diskNumber, int codeStatus) {
			DiskInfo = diskInfo;
			DiskNumber = diskNumber;
			CodeStatus = codeStatus;
		}

        public override EventArchiveSaveMode SaveMode {
            get { return EventArchiveSaveMode.None; }
		}
	}
}
