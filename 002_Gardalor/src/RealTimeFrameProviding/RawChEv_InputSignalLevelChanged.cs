/*
 * Reports a change of level on a camera input port. It stores the port number and the level as a
 * bool, both as saveable fields, and is archived in mode Both.
 */
using System;
using System.Runtime.InteropServices;

using Gardalor.RealTimeFrameProviding; // RawChannelEvent

namespace Gardalor.RealTimeFrameProviding {
	/// <summary>
	/// Событие, указующее на изменение состояния входного сигнала
	/// </summary>
	[Serializable]
	[Guid("B19168EA-F3BB-473D-96B8-E82D278B3E7E")]
	[EventGenerationFrequency(EventGenerationFrequencyMode.Middle)]
	[EventLocalizedNameGUI("ObriRio.CameraInputSignalChangedEvent")]
	[EventDatabaseName("inputsignalchanged")]
	public class RawChEv_InputSignalLevelChanged : RawChannelEvent {

		[EventFieldLocalizedNameGUI("ObriRio.CameraPortId")]
		[EventFieldSaveable(0, true)]
		public int portID;

		[EventFieldSaveable(1, true)]
		[EventFieldLocalizedNameGUI("ObriRio.CameraPortValue")]
		public bool portValue;

		public RawChEv_InputSignalLevelChanged(int id, int value) {
			portID = id;
			// Any nonzero value becomes true: for example 1 or 255 give true, and only 0 gives
			// false.
			portValue = (value == 0) ? false : true;
		}

		public override EventArchiveSaveMode SaveMode {
			get { return EventArchiveSaveMode.Both; }
		}

	}
}
