using System;

namespace Gardalor
{
    public static class DateTimeExtensions
    {
        public static bool Timeout(this DateTime now, DateTime start, int timeoutMs, bool inclusive)
        {
            var elapsedMs = (now - start).TotalMilliseconds;
            return inclusive ? elapsedMs >= timeoutMs : elapsedMs > timeoutMs;
        }
    }
}
