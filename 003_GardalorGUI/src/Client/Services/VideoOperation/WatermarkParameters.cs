using System.Windows;

namespace Gardalor.Client.Services.VideoOperation
{
    /// <summary>
    /// Водяной знак выгружаемого видео: включен ли, файл картинки и её размер.
    /// </summary>
    public class WatermarkParameters
    {
        public WatermarkParameters(bool isEnabled, string pathToWatermark, Size watermarkSize)
        {
            IsEnabled = isEnabled;
            PathToWatermark = pathToWatermark;
            WatermarkSize = watermarkSize;
        }

        public bool IsEnabled { get; }

        public string PathToWatermark { get; }

        public Size WatermarkSize { get; }

        public static WatermarkParameters CreateEmptyParameters()
        {
            return new WatermarkParameters(false, null, Size.Empty);
        }
    }
}
