/*
 * Data-free channel event marking a switch to unicast; its save mode of None keeps it out of the
 * event archive.
 */
using System;
using System.Runtime.InteropServices;

namespace Gardalor.RealTimeFrameProviding
{
    [Serializable]
    [Guid("72A2B085-46A5-488D-A3C4-0D5D3056B9D6")]
    public class RawChEv_SwitchToUnicast : RawChannelEvent
    {
        public override EventArchiveSaveMode SaveMode
        {
            get { return EventArchiveSaveMode.None; }
        }
    }
}
