using Gardalor.Frames.Sound;

namespace Gardalor.Archiving
{
    public class FrameWithRequestId : DataWithReqId, IFrameWithRequestId
    {
        public FrameRef frame;

        public System.Guid RequestId => reqId;

        public IFrameWithRequestId Clone()
        {
            return new FrameWithRequestId { reqId = reqId, frame = frame };
        }

        public void Dispose()
        {
        }
    }
}
