using System.Threading;

namespace Gardalor.Util
{
    public static class ThreadUtils
    {
        public static void SleepSmart(int milliseconds)
        {
            Thread.Sleep(milliseconds);
        }
    }
}
