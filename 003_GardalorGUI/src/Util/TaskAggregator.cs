using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Gardalor.Util
{
    public class TaskAggregator
    {
        private readonly object _locker = new object();
        private readonly List<Task> _tasks = new List<Task>();

        public Task StartNew(string name, Action action)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));

            var task = Task.Run(action);
            lock (_locker)
            {
                _tasks.Add(task);
            }
            return task;
        }

        public Task WhenAll()
        {
            lock (_locker)
            {
                return Task.WhenAll(_tasks.ToArray());
            }
        }
    }
}
