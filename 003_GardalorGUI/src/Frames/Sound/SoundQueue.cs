using System.Collections.Generic;
using System.Threading;

namespace Gardalor.Frames.Sound
{
    public class SoundQueue
    {
        private readonly Queue<FrameRef> _frames = new Queue<FrameRef>();
        private readonly object _lock = new object();
        private SynchronizationContext _notifyContext;
        private SendOrPostCallback _notifyCallback;
        private bool _notifyOnce;

        public SoundQueue(int maxSize)
        {
            MaxSize = maxSize;
            DesiredSize = maxSize;
        }

        public int MaxSize { get; set; }

        public int DesiredSize { get; set; }

        public bool HasData
        {
            get
            {
                lock (_lock)
                {
                    return _frames.Count > 0;
                }
            }
        }

        public int Count
        {
            get
            {
                lock (_lock)
                {
                    return _frames.Count;
                }
            }
        }

        public void Enqueue(FrameRef frameRef)
        {
            lock (_lock)
            {
                _frames.Enqueue(frameRef);
                while (_frames.Count > MaxSize && MaxSize > 0)
                {
                    _frames.Dequeue();
                }
                Monitor.PulseAll(_lock);
            }
            Notify();
        }

        public FrameRef Dequeue()
        {
            lock (_lock)
            {
                return _frames.Count > 0 ? _frames.Dequeue() : null;
            }
        }

        public FrameRef Dequeue(int timeoutMs)
        {
            lock (_lock)
            {
                if (_frames.Count == 0 && timeoutMs > 0)
                {
                    Monitor.Wait(_lock, timeoutMs);
                }
                return _frames.Count > 0 ? _frames.Dequeue() : null;
            }
        }

        public void Clear()
        {
            lock (_lock)
            {
                _frames.Clear();
            }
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
