using System;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor
{
    public interface IFrameDecodingService
    {
        IDecodingFrameProcessor GetDecodingFrameProcessor(bool useGpu);

        SharedMemoryVideoFrame DecodeVideoFrame(RawFrame frame, Guid viewerId);

        SharedMemoryVideoFrame CreateSharedMemoryVideoFrameFromImageBits(IReferencedImage image, SharedMemoryVideoFrame sourceFrame, McPixelFormats pixelFormat);
    }
}
