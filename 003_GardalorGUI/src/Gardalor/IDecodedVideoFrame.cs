using Gardalor;

namespace MacroscopSDK
{
    public interface IDecodedVideoFrame
    {
        int GetWidth();

        int GetHeight();

        int GetStride();

        McPixelFormats GetPixelFormat();

        byte[] GetBuffer();
    }
}
