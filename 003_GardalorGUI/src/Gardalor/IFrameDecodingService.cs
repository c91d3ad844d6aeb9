namespace Gardalor
{
    public interface IFrameDecodingService
    {
        IDecodingFrameProcessor GetDecodingFrameProcessor(bool useGpu);
    }
}
