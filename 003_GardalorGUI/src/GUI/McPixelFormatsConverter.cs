using System;
using System.Windows.Media;

namespace Gardalor.GUI
{
    internal static class McPixelFormatsConverter
    {
        public static PixelFormat GetWpfPixelFormat(McPixelFormats format)
        {
            switch (format)
            {
                case McPixelFormats.Rgb24:
                    return PixelFormats.Rgb24;
                default:
                    throw new ArgumentOutOfRangeException(nameof(format), format, "The pixel format has no WPF counterpart.");
            }
        }
    }
}
