/*
 * Carries the camera's current PTZ preset names. The array is stored as passed, without copying,
 * and the event is never archived.
 */
using System;

using Gardalor.RealTimeFrameProviding;

namespace Gardalor.RealTimeFrameProviding {
	/// <summary>
	/// Обновление списка PTZ-пресетов камеры.
	/// </summary>
	[Serializable]
    public class RawChEv_PtzPresetRefresh : RawChannelEvent
    {
        public string[] presetsNames;

        public RawChEv_PtzPresetRefresh(string[] presetsNames)
        {
            this.presetsNames = presetsNames;
        }

        public override EventArchiveSaveMode SaveMode
        {
            get { return EventArchiveSaveMode.None; }
        }
    }
}
