/*
 * Raised on a video doorphone call and carries only the base event fields. It is archived in Basic
 * mode, while the end-of-call event is not saved.
 */
using System;
using System.Runtime.InteropServices;

using Gardalor.RealTimeFrameProviding;

namespace Gardalor.RealTimeFrameProviding {
	/// <summary>
	/// Данное событие возникает при вызове видеодомофона.
	/// </summary>
	[Serializable]
	[System.Runtime.InteropServices.Guid("B85E15A3-0B6D-479F-938C-9CDBAE4DD3C4")]
    [EventAddToClientLogByDefault]
    [EventLocalizedNameGUI("ObriRio.DoorphoneCall")]
    [EventDatabaseName("doorphonecall")]
    [EventGenerationFrequency(EventGenerationFrequencyMode.Low)]
	public class RawChEv_DoorphoneCall : RawChannelEvent {

        public override EventArchiveSaveMode SaveMode {
            get { return EventArchiveSaveMode.Basic; }
		}
	}
}
