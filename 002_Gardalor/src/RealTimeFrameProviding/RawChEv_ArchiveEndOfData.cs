/*
 * Marks the end of archive data. It keeps the inherited stream mask, but its save mode is None, so
 * it is not archived.
 */
using System;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.RealTimeFrameProviding {

	/// <summary>
	/// Конец архивных данных.
	/// </summary>
	[Serializable]
	[System.Runtime.InteropServices.Guid("E4A3FB89-6F21-4577-8229-04F7A7090CE0")]
	public class RawChEv_ArchiveEndOfData : RawChEv_NoDataConnection {

        public override EventArchiveSaveMode SaveMode {
            get { return EventArchiveSaveMode.None; }
		}
	}
}
