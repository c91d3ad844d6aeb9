using System;
using System.Threading;

namespace Gardalor.Util
{
    public class ThreadWrapper
    {
        private readonly Thread _thread;
        private readonly ThreadArgs _args = new ThreadArgs();

        private ThreadWrapper(ThreadWorkFunc workFunc, string name, int maxStackSize)
        {
            _thread = new Thread(() => Work(workFunc), maxStackSize)
            {
                IsBackground = true,
                Name = name
            };
        }

        public static ThreadWrapper Run(ThreadWorkFunc workFunc, string name = null, int maxStackSize = 0)
        {
            if (workFunc == null)
                throw new ArgumentNullException(nameof(workFunc));

            var wrapper = new ThreadWrapper(workFunc, name, maxStackSize);
            wrapper._thread.Start();
            return wrapper;
        }

        public bool IsAlive => _thread.IsAlive;

        public void InterruptAndStop()
        {
            _args.Cancel();
            if (_thread == Thread.CurrentThread)
            {
                return;
            }
            _thread.Interrupt();
            _thread.Join();
        }

        private void Work(ThreadWorkFunc workFunc)
        {
            try
            {
                workFunc(_args);
            }
            catch (ThreadInterruptedException)
            {
            }
        }
    }
}
