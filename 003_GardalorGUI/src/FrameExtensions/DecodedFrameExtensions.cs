/*
 * Wraps a decoded video frame's raw pixel buffer in a WPF bitmap, converting its pixel format
 * through McPixelFormatsConverter so WPF image controls can display it.
 */
using System.Windows.Media.Imaging;
using MacroscopSDK;

namespace Gardalor.GUI.FrameExtensions
{
    internal static class DecodedFrameExtensions
    {
        private const int Dpi = 96;

        public static BitmapSource GetBitmapSource(this IDecodedVideoFrame decodedVideoFrame)
        {
            BitmapSource bitmapSource = BitmapSource.Create(decodedVideoFrame.GetWidth(), decodedVideoFrame.GetHeight(),
                Dpi, Dpi, McPixelFormatsConverter.GetWpfPixelFormat(decodedVideoFrame.GetPixelFormat()), null, decodedVideoFrame.GetBuffer(),
                decodedVideoFrame.GetStride());
            // Freezing makes the bitmap read-only, so it can be used from threads other than the
            // one that created it.
            bitmapSource.Freeze();
            return bitmapSource;
        }
    }
}
