namespace Gardalor.GUI.CrossCameraTracking
{
    using System;
    using System.Windows.Media;

    /// <summary>
    /// Модель представления кадра/скриншота в слайд-шоу
    /// </summary>
    internal class SlideShowImageModel
    {
        /// <summary> Название камеры </summary>
        public string ChannelName { get; private set; }

        /// <summary> Локальное время кадра </summary>
        public DateTime FrameTime { get; private set; }

        /// <summary> Изображение (кадр) </summary>
        public ImageSource Bitmap { get; private set; }

        public SlideShowImageModel(string channelName, DateTime frameTime, ImageSource bitmap)
        {
            ChannelName = channelName;
            FrameTime = frameTime;
            Bitmap = bitmap;
        }
    }
}
