using System;

namespace Gardalor.RealTimeFrameProviding {
    /// <summary>
    /// Типы потоков данных, передаваемых с устройства.
    /// </summary>
    [Flags]
    public enum ChannelStreamTypes : ulong {
        /// <summary>
        /// Главный видеопоток.
        /// </summary>
        MainVideo = 0x01,

        /// <summary>
        /// Альтернативный видеопоток.
        /// </summary>
        AlternativeVideo = 0x02,

        /// <summary>
        /// Главный звуковой входной поток.
        /// </summary>
        MainSound = 0x04,

        /// <summary>
        /// Альтернативный звуковой входной поток.
        /// </summary>
        AlternativeSound = 0x08, // deprecated

        /// <summary>
        /// Звуковой выходной поток.
        /// </summary>
        OutputSound = 0x10,

        /// <summary>
        /// Тревоги детектора движения.
        /// </summary>
        MotionDetection = 0x20,

        /// <summary>
        /// События потока состояний контактов и реле.
        /// </summary>
        IO = 0x40,

        /// <summary>
        /// Видео из архива.
        /// </summary>
        ArchiveVideo = 0x80,

        /// <summary>
        /// Звук из архива.
        /// </summary>
        ArchiveSound = 0x100
    };
}
