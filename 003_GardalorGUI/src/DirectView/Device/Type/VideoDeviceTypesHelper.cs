using System.Collections.Generic;

namespace Gardalor.DirectView.Device.Type
{
    public static class VideoDeviceTypesHelper
    {
        /// <summary>
        /// Скорости воспроизведения архива, хранящегося на сервере.
        /// </summary>
        public static List<double> NposArchivePlaybackSpeeds => new List<double> { 0.25, 0.5, 1, 2, 4, 8 };

        /// <summary>
        /// Скорости воспроизведения архива, хранящегося на устройстве (оно отдаёт архив не быстрее, чем пишет).
        /// </summary>
        public static List<double> CcdssArchivePlaybackSpeeds => new List<double> { 1 };
    }
}
