using System;
using System.Windows.Media.Imaging;
using Gardalor.Config;

namespace Gardalor.GUI
{
    public class FrameSaveParams
    {
        /// <summary>
        /// <see cref="BitmapSource"/>
        /// </summary>
        public BitmapSource BitmapSource { get; }

        /// <summary>
        /// Размер контейнера.
        /// </summary>
        public Int32Size ContainerSize { get; }

        /// <summary>
        /// Размер рендера.
        /// </summary>
        public Int32Size RenderSize { get; }

        /// <summary>
        /// Уровень цифрового увеличения.
        /// </summary>
        public PercentageF DigitalZoom { get; }

        public RotationModes RotationMode { get; }

        /// <summary>
        /// Имя канала.
        /// </summary>
        public string ChannelName { get; }

        /// <summary>
        /// Локальное время просмотра.
        /// </summary>
        public DateTime FrameLocalTime { get; }

        /// <summary>
        /// Таймзона
        /// </summary>
        public TimeZoneInfo TimeZone { get; }

        /// <summary>
        /// Включена обработка таймзоны
        /// </summary>
        public bool ConsiderTimeZone { get; }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="bitmapSource"><see cref="BitmapSource"/>.</param>
        /// <param name="containerSize">Размер контейнера.</param>
        /// <param name="renderSize">Размер рендера.</param>
        /// <param name="digitalZoom">Уровень цифрового увеличения.</param>
        /// <param name="rotationMode">Режим поворота.</param>
        /// <param name="channelName">Имя канала.</param>
        /// <param name="frameLocalTime">Локальное время просмотра.</param>
        /// <param name="timeZone">Таймзона </param>
        public FrameSaveParams(
            BitmapSource bitmapSource,
            Int32Size containerSize,
            Int32Size renderSize,
            PercentageF digitalZoom,
            RotationModes rotationMode,
            string channelName,
            DateTime frameLocalTime,
            TimeZoneInfo timeZone,
            bool considerTimeZone)
        {
            BitmapSource = bitmapSource;
            ContainerSize = containerSize;
            RenderSize = renderSize;
            DigitalZoom = digitalZoom;
            RotationMode = rotationMode;
            ChannelName = channelName;
            FrameLocalTime = frameLocalTime;
            TimeZone = timeZone;
            ConsiderTimeZone = considerTimeZone;
        }
    }
}
