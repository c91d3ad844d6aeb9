using System;
using Gardalor.RealTimeFrameProviding; // для события RawChannelEvent

namespace Gardalor.RealTimeFrameProviding
{
    /// <summary>
    /// Событие, говорящее о том, что на данном кадре движения нет.
    /// </summary>
    [Serializable]
    public class RawChEv_NoDetection : RawChEv_VideoEvent
    {

        public RawChEv_NoDetection(FrameId frameId, DateTime timeStamp) : base(frameId, timeStamp) { }

        public RawChEv_NoDetection(RawVideoFrame frame) : this(frame.Id, frame.TimeStamp) { }

        public override EventArchiveSaveMode SaveMode
        {
            get { return EventArchiveSaveMode.None; }
        }
    }
}
