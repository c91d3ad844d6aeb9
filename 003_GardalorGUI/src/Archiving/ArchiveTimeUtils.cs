using System;

namespace Gardalor.Archiving
{
    public static class ArchiveTimeUtils
    {
        /// <summary>
        /// Время, на которое просмотрщик архива открывает канал, пока сетка не нашла кадр: текущее время.
        /// </summary>
        public static DateTime DefaultChannelTime => DateTime.UtcNow;

        /// <summary>
        /// Пора ли обновить показ времени: с прошлого обновления прошло не меньше <paramref name="intervalMs"/>;
        /// если пора, запоминает <paramref name="nowUtc"/> как время обновления.
        /// </summary>
        public static bool ShouldUpdate(DateTime nowUtc, ref DateTime lastUpdateUtc, int intervalMs)
        {
            if (nowUtc >= lastUpdateUtc && (nowUtc - lastUpdateUtc).TotalMilliseconds < intervalMs)
            {
                return false;
            }

            lastUpdateUtc = nowUtc;
            return true;
        }
    }
}
