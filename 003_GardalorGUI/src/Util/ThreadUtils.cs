using System.Threading;

namespace Gardalor.Util
{
    public static class ThreadUtils
    {
        public const int ThreadMaxStackSize = 256 * 1024;

        public static Thread StartThread(ThreadStart start, string name)
        {
            var thread = new Thread(start, ThreadMaxStackSize) { Name = name, IsBackground = true };
            thread.Start();
            return thread;
        }

        public static void SleepSmart(int milliseconds)
        {
            Thread.Sleep(milliseconds);
        }
    }
}
