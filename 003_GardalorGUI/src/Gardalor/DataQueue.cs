using System.Collections.Generic;
using System.Threading;

namespace Gardalor
{
    public class DataQueue<T>
    {
        private readonly Queue<T> _items = new Queue<T>();
        private readonly object _lock = new object();
        private readonly bool _dropNewestWhenFull;
        private bool _notifyOnce;
        private SynchronizationContext _notifyContext;
        private SendOrPostCallback _notifyCallback;

        public DataQueue(int maxSize, bool dropNewestWhenFull = false, bool notifyOnce = false)
        {
            MaxSize = maxSize;
            _dropNewestWhenFull = dropNewestWhenFull;
            _notifyOnce = notifyOnce;
        }

        public int MaxSize { get; set; }

        public int Count
        {
            get
            {
                lock (_lock)
                {
                    return _items.Count;
                }
            }
        }

        public void Enqueue(T item)
        {
            lock (_lock)
            {
                if (_dropNewestWhenFull && MaxSize > 0 && _items.Count >= MaxSize)
                {
                    return;
                }
                while (MaxSize > 0 && _items.Count >= MaxSize)
                {
                    _items.Dequeue();
                }
                _items.Enqueue(item);
                Monitor.PulseAll(_lock);
            }
            Notify();
        }

        public T Dequeue()
        {
            lock (_lock)
            {
                return _items.Count > 0 ? _items.Dequeue() : default(T);
            }
        }

        public T Dequeue(int timeoutMs)
        {
            lock (_lock)
            {
                if (_items.Count == 0 && timeoutMs > 0)
                {
                    Monitor.Wait(_lock, timeoutMs);
                }
                return _items.Count > 0 ? _items.Dequeue() : default(T);
            }
        }

        public void Clear()
        {
            lock (_lock)
            {
                _items.Clear();
            }
        }

        public void SetNotifyData(SynchronizationContext context, SendOrPostCallback callback, bool notifyNow)
        {
            SetNotifyData(context, callback, notifyNow, _notifyOnce);
        }

        public void SetNotifyData(SynchronizationContext context, SendOrPostCallback callback, bool notifyNow, bool notifyOnce)
        {
            lock (_lock)
            {
                _notifyContext = context;
                _notifyCallback = callback;
                _notifyOnce = notifyOnce;
            }
            if (notifyNow)
            {
                Notify();
            }
        }

        private void Notify()
        {
            SynchronizationContext context;
            SendOrPostCallback callback;
            lock (_lock)
            {
                context = _notifyContext;
                callback = _notifyCallback;
                if (callback == null)
                {
                    return;
                }
                if (_notifyOnce)
                {
                    _notifyCallback = null;
                    _notifyContext = null;
                }
            }
            if (context != null)
            {
                context.Post(callback, this);
            }
            else
            {
                ThreadPool.QueueUserWorkItem(state => callback(state), this);
            }
        }
    }
}
