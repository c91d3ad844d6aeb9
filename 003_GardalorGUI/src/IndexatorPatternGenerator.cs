using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Gardalor.Analysis;
using Gardalor.Archiving.InteractiveSearch;

namespace Gardalor.GUI
{
    /// <summary>
    /// Makes the search pattern of a sample: an object index of the sample's class and colours
    /// (the colours given, or the mean colour of a sample picture).
    /// </summary>
    internal class IndexatorPatternGenerator
    {
        public IndexatorPatternGenerator(IPluginClientToolSet pluginClientToolSet)
        {
            if (pluginClientToolSet == null)
            {
                throw new ArgumentNullException(nameof(pluginClientToolSet));
            }
        }

        public Task<IndexatorPattern> GetIndexatorPatternFromBitmapSourceOrDefaultAsync(BitmapSource image, PossibleClasses objectType)
        {
            if (image == null || image.PixelWidth == 0 || image.PixelHeight == 0)
            {
                return Task.FromResult<IndexatorPattern>(null);
            }

            var rgbImage = new FormatConvertedBitmap(image, PixelFormats.Rgb24, null, 0);
            var stride = rgbImage.PixelWidth * 3;
            var pixels = new byte[stride * rgbImage.PixelHeight];
            rgbImage.CopyPixels(pixels, stride, 0);
            return Task.Run(() => GetIndexatorPatternFromColorsOrDefault(new List<Color> { GetMeanColor(pixels) }, objectType));
        }

        public Task<IndexatorPattern> GetIndexatorPatternFromColorsOrDefaultAsync(List<Color> colors, PossibleClasses objectType)
        {
            return Task.FromResult(GetIndexatorPatternFromColorsOrDefault(colors, objectType));
        }

        private static IndexatorPattern GetIndexatorPatternFromColorsOrDefault(List<Color> colors, PossibleClasses objectType)
        {
            if (colors == null || colors.Count == 0)
            {
                return null;
            }

            var index = new MotionObjectIndex { ObjectClass = objectType };
            index.Colors.AddRange(colors);
            return new IndexatorPattern(index.Serialize()) { TimeStamp = DateTime.UtcNow };
        }

        private static Color GetMeanColor(byte[] rgbPixels)
        {
            long r = 0, g = 0, b = 0;
            var count = rgbPixels.Length / 3;
            for (var i = 0; i < count * 3; i += 3)
            {
                r += rgbPixels[i];
                g += rgbPixels[i + 1];
                b += rgbPixels[i + 2];
            }

            return Color.FromRgb((byte)(r / count), (byte)(g / count), (byte)(b / count));
        }
    }
}
