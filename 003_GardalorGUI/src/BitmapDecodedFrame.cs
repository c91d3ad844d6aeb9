using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GUISDK.Controls;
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

        public int ImageWidth => _width;

        public int ImageHeight => _height;

        public RegionSelectorParams RegionSelectorParams =>
            new RegionSelectorParams(BitmapSource.Create(_width, _height, 96, 96, PixelFormats.Rgb24, null, _buffer, _stride));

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
