using System;

namespace Gardalor.Archiving
{
    public class FramePartWithReqId : DataWithReqId, IDisposable
    {
        public FramePartLink Link { get; set; }

        public void Dispose()
        {
        }
    }
}
