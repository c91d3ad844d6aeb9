using System;
using System.Windows.Media.Imaging;

namespace Gardalor.GUI
{
    /// <summary>
    /// Хранит картинку-превью канала, обновляя её не чаще заданного интервала.
    /// </summary>
    public class PreviewImageHolder
    {
        private readonly TimeSpan _updateInterval;
        private DateTime _savedTimeUtc = DateTime.MinValue;

        public PreviewImageHolder(TimeSpan updateInterval)
        {
            _updateInterval = updateInterval;
        }

        public BitmapSource PreviewImage { get; private set; }

        public bool IsNeedUpdatePreviewImage()
        {
            return PreviewImage == null || DateTime.UtcNow - _savedTimeUtc >= _updateInterval;
        }

        public void SavePreviewImage(BitmapSource previewImage)
        {
            PreviewImage = previewImage;
            _savedTimeUtc = DateTime.UtcNow;
        }
    }
}
