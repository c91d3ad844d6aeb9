/*
 * Data-free channel event marking a switch to multicast; its save mode of None keeps it out of the
 * event archive.
 */
using System;
using System.Runtime.InteropServices;

namespace Gardalor.RealTimeFrameProviding
{
    [Serializable]
    [Guid("29EB1F69-EE47-465A-A8E4-0BD9D9A846C8")]
    public class RawChEv_SwitchToMulticast : RawChannelEvent
    {
        public override EventArchiveSaveMode SaveMode
        {
            get { return EventArchiveSaveMode.None; }
        }
    }
}
