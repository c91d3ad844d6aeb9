using System;
using Gardalor.RealTimeFrameProviding;
using MacroscopSDK;

namespace Gardalor
{
    public interface IFrameDecodingService
    {
        IDecodingFrameProcessor GetDecodingFrameProcessor(bool useGpu);

        SharedMemoryVideoFrame DecodeVideoFrame(RawFrame frame, Guid viewerId);

        IDecodedVideoFrame GetDecodedFrame(byte[] data, int width, int height);

        SharedMemoryVideoFrame CreateSharedMemoryVideoFrameFromImageBits(IReferencedImage image, SharedMemoryVideoFrame sourceFrame, McPixelFormats pixelFormat);
    }
}
