using System;
using System.Collections.Generic;
using System.Threading;

namespace Gardalor.Util
{
    public class AsyncExecutor : IDisposable
    {
        private readonly Queue<Action> _queue = new Queue<Action>();
        private readonly int _maxQueueLength;
        private readonly string _name;
        private bool _disposed;

        public AsyncExecutor(string name, int threadsCount, int maxQueueLength)
        {
            _name = name;
            _maxQueueLength = maxQueueLength;

            for (var i = 0; i < Math.Max(1, threadsCount); i++)
                ThreadUtils.StartThread(Work, name + " " + i);
        }

        public void ExecuteAsync(Action action)
        {
            lock (_queue)
            {
                if (_disposed)
                    return;

                // A full queue drops the oldest task: the newest work is what the callers still need.
                if (_queue.Count >= _maxQueueLength)
                    _queue.Dequeue();

                _queue.Enqueue(action);
                System.Threading.Monitor.Pulse(_queue);
            }
        }

        public void ClearQueue()
        {
            lock (_queue)
            {
                _queue.Clear();
            }
        }

        public void Dispose()
        {
            lock (_queue)
            {
                _disposed = true;
                _queue.Clear();
                System.Threading.Monitor.PulseAll(_queue);
            }
        }

        private void Work()
        {
            while (true)
            {
                Action action;
                lock (_queue)
                {
                    while (!_disposed && _queue.Count == 0)
                        System.Threading.Monitor.Wait(_queue);

                    if (_disposed)
                        return;

                    action = _queue.Dequeue();
                }

                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex, _name);
                }
            }
        }
    }
}
