/*
 * Channel event that carries a device's digital output capabilities as one read-only
 * IOCapabilities value; SaveMode None keeps it out of the archive.
 */
using System;

namespace Gardalor.RealTimeFrameProviding
{
    [Serializable]
    public class RawChEv_DigitalOutputsCapabilities : RawChannelEvent
    {
        public readonly IOCapabilities Capabilities;

        public RawChEv_DigitalOutputsCapabilities(IOCapabilities caps)
        {
            Capabilities = caps;
        }

        public override EventArchiveSaveMode SaveMode
        {
            get { return EventArchiveSaveMode.None; }
        }
    }
}
