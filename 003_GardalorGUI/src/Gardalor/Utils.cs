using System;

namespace Gardalor
{
    public static class Utils
    {
        public static int BitPerPixelFromFormat(McPixelFormats pixelFormat)
        {
            switch (pixelFormat)
            {
                case McPixelFormats.Rgb24:
                    return 24;
                case McPixelFormats.Yuv420P:
                    return 12;
                default:
                    throw new ArgumentOutOfRangeException(nameof(pixelFormat), pixelFormat, null);
            }
        }
    }
}
