using System;
using Gardalor.Archiving.InteractiveSearch;
using MacroscopSDK;

namespace Gardalor.Archiving
{
    public class FramePartWithReqId : DataWithReqId, IDisposable
    {
        public FramePartLink Link { get; set; }

        public InteractiveSearchStatus SearchStatus { get; set; }

        public IDecodedVideoFrame MotionObjectFrame { get; set; }

        public void Dispose()
        {
        }
    }
}
