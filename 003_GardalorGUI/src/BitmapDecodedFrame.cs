using System;
using MacroscopSDK;

namespace Gardalor.GUI
{
    /// <summary>
    /// A decoded RGB frame taken from a picture by <see cref="VideoFrameExtractor"/>.
    /// </summary>
    public class BitmapDecodedFrame : IDecodedVideoFrame, IDisposable
    {
        private readonly int _width;
        private readonly int _height;
        private readonly int _stride;
        private byte[] _buffer;

        public BitmapDecodedFrame(int width, int height, int stride, byte[] buffer)
        {
            _width = width;
            _height = height;
            _stride = stride;
            _buffer = buffer;
        }

        public int GetWidth() => _width;

        public int GetHeight() => _height;

        public int GetStride() => _stride;

        public McPixelFormats GetPixelFormat() => McPixelFormats.Rgb24;

        public byte[] GetBuffer() => _buffer;

        public void Dispose()
        {
            _buffer = null;
        }
    }
}
