using System;
using Gardalor.Frames.Sound;

namespace Gardalor
{
    public interface IDecodingFrameProcessor : IDisposable
    {
        ImageDecodingResult DecodeSoundFrame(FrameRef frameRef);
    }
}
