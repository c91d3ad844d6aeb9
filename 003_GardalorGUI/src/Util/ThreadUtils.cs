using System.Threading;

namespace Gardalor.Util
{
    public static class ThreadUtils
    {
        public const int ThreadMaxStackSize = 256 * 1024;

        public static void SleepSmart(int milliseconds)
        {
            Thread.Sleep(milliseconds);
        }
    }
}
