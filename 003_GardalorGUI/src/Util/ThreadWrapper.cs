using System.Threading;

namespace Gardalor.Util
{
    public class ThreadWrapper
    {
        private readonly Thread _thread;
        private readonly ThreadArgs _args = new ThreadArgs();

        private ThreadWrapper(ThreadWorkFunc workFunc)
        {
            _thread = new Thread(() => workFunc(_args)) { IsBackground = true };
        }

        public static ThreadWrapper Run(ThreadWorkFunc workFunc)
        {
            var wrapper = new ThreadWrapper(workFunc);
            wrapper._thread.Start();
            return wrapper;
        }

        public void InterruptAndStop()
        {
            _args.Cancel();
            if (_thread == Thread.CurrentThread)
                return;

            _thread.Interrupt();
            _thread.Join();
        }
    }
}
