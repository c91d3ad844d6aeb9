/*
 * Channel event raised when an output port changes level, carrying the port number and its new
 * on/off value; SaveMode None keeps it out of the event archive.
 */
using System;
using System.Runtime.InteropServices;

namespace Gardalor.RealTimeFrameProviding
{
    [Guid("D600549C-F5D4-43A8-9645-B24348483EA6")]
    [Serializable]
    [EventGenerationFrequency(EventGenerationFrequencyMode.Middle)]
    public class RawChEv_OutputSignalLevelChanged : RawChannelEvent
    {
        /// <summary>
        /// Both fields are public and mutable, and are set only by the constructor here.
        /// </summary>
        public int PortId;
        public bool PortValue;

        public RawChEv_OutputSignalLevelChanged(int id, bool value)
        {
            PortId = id;
            PortValue = value;
        }

        public override EventArchiveSaveMode SaveMode
        {
            get { return EventArchiveSaveMode.None; }
        }
    }
}
