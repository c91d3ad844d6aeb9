using System;

namespace Gardalor.Util
{
    public static class TickCountHelper
    {
        /// <summary>
        /// Прошло ли с отметки <paramref name="tickCount"/> не меньше <paramref name="milliseconds"/>; если да, отметка переносится на сейчас.
        /// </summary>
        public static bool IsElapsedAndReset(ref int tickCount, double milliseconds)
        {
            var now = Environment.TickCount;
            if (unchecked(now - tickCount) < milliseconds)
            {
                return false;
            }

            tickCount = now;
            return true;
        }
    }
}
