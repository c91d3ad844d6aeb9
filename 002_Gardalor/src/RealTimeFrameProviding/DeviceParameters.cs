using System;

namespace Gardalor.RealTimeFrameProviding {
    /// <summary>
    /// Где хранится информация о возможных значениях Device Parameters.
    /// </summary>
    [Flags]
    public enum DeviceParameters : ulong {
        /// <summary>
        /// Отсутствуют.
        /// </summary>
        Null = 0,

        /// <summary>
        /// Все доступные разрешения потока.
        /// </summary>
        Resolution = 0x1,

        /// <summary>
        /// Все доступные скорости передачи кадров.
        /// </summary>
        FramesPerSecond = 0x2,

        /// <summary>
        /// Все доступные уровни компрессии.
        /// </summary>
        Compression = 0x4,

        /// <summary>
        /// Всё вышеперечисленное.
        /// </summary>
        All = 0x7
    };
}
