using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Gardalor.GUI
{
    /// <summary>
    /// Turns a picture (a photo, a frame drawn in a viewer) into a decoded RGB frame for the search samples.
    /// </summary>
    public class VideoFrameExtractor
    {
        public BitmapDecodedFrame ExtractDecodedFrameFromBitmap(BitmapSource bitmapSource)
        {
            if (bitmapSource == null || bitmapSource.PixelWidth == 0 || bitmapSource.PixelHeight == 0)
            {
                return null;
            }

            var rgbBitmap = new FormatConvertedBitmap(bitmapSource, PixelFormats.Rgb24, null, 0);
            var stride = rgbBitmap.PixelWidth * 3;
            var buffer = new byte[stride * rgbBitmap.PixelHeight];
            rgbBitmap.CopyPixels(buffer, stride, 0);
            return new BitmapDecodedFrame(rgbBitmap.PixelWidth, rgbBitmap.PixelHeight, stride, buffer);
        }
    }
}
