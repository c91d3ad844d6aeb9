using System;
using Gardalor.Archiving.InteractiveSearch;

namespace Gardalor.Archiving
{
    public class FramePartWithReqId : DataWithReqId, IDisposable
    {
        public FramePartLink Link { get; set; }

        public InteractiveSearchStatus SearchStatus { get; set; }

        public void Dispose()
        {
        }
    }
}
