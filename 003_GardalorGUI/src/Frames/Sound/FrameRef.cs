using Gardalor.RealTimeFrameProviding;

namespace Gardalor.Frames.Sound
{
    public class FrameRef
    {
        public FrameRef(RawFrameWrapper frameWrapper)
        {
            FrameWrapper = frameWrapper;
        }

        public RawFrameWrapper FrameWrapper { get; }
    }
}
