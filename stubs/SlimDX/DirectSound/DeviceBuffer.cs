// Stand-in for SlimDX (no real sound or graphics device): the memory of a sound buffer and its
// cursor. While running, the cursor moves through the buffer at the format's byte rate, as a
// sound card would, and signals the notification events whose offsets it passes.
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using SlimDX.Multimedia;

namespace SlimDX.DirectSound
{
    internal sealed class DeviceBuffer
    {
        private const int TickMilliseconds = 10;
        private readonly object _lock = new object();
        private readonly byte[] _data;
        private readonly int _bytesPerSecond;
        private readonly int _blockAlignment;
        private readonly Stopwatch _clock = Stopwatch.StartNew();
        private NotificationPosition[] _notifications = new NotificationPosition[0];
        private Timer _timer;
        private bool _looping;
        private int _position;
        private long _anchorTicks;
        private long _movedSinceAnchor;

        public DeviceBuffer(int sizeInBytes, WaveFormat format)
        {
            _data = new byte[sizeInBytes];
            _bytesPerSecond = format.AverageBytesPerSecond;
            _blockAlignment = format.BlockAlignment;
        }

        public int Size => _data.Length;

        public int Position
        {
            get
            {
                lock (_lock)
                {
                    Advance();
                    return _position;
                }
            }
            set
            {
                if (value < 0 || value >= _data.Length)
                {
                    throw new DirectSoundException("The position lies outside the buffer.");
                }

                lock (_lock)
                {
                    Advance();
                    _position = value - value % _blockAlignment;
                    Reanchor();
                }
            }
        }

        public void SetNotifications(NotificationPosition[] positions)
        {
            if (positions == null)
            {
                throw new ArgumentNullException(nameof(positions));
            }

            foreach (NotificationPosition position in positions)
            {
                if (position.Offset < 0 || position.Offset >= _data.Length || !(position.Event is EventWaitHandle))
                {
                    throw new DirectSoundException("A notification position lies outside the buffer or has no event.");
                }
            }

            lock (_lock)
            {
                if (_timer != null)
                {
                    throw new DirectSoundException("Notification positions cannot change while the buffer runs.");
                }

                _notifications = (NotificationPosition[])positions.Clone();
            }
        }

        public void Start(bool looping)
        {
            lock (_lock)
            {
                _looping = looping;
                if (_timer != null)
                {
                    return;
                }

                Reanchor();
                _timer = new Timer(OnTick, null, TickMilliseconds, TickMilliseconds);
            }
        }

        public void Stop()
        {
            lock (_lock)
            {
                if (_timer == null)
                {
                    return;
                }

                Advance();
                StopTimer();
            }
        }

        public void Write<T>(T[] source, int bufferOffset) where T : struct
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            int byteCount = CheckRegion<T>(source.Length, bufferOffset);
            GCHandle handle = GCHandle.Alloc(source, GCHandleType.Pinned);
            try
            {
                IntPtr from = handle.AddrOfPinnedObject();
                lock (_lock)
                {
                    int firstPart = Math.Min(byteCount, _data.Length - bufferOffset);
                    Marshal.Copy(from, _data, bufferOffset, firstPart);
                    Marshal.Copy(IntPtr.Add(from, firstPart), _data, 0, byteCount - firstPart);
                }
            }
            finally
            {
                handle.Free();
            }
        }

        public void Read<T>(T[] target, int startIndex, int count, int bufferOffset) where T : struct
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }

            if (startIndex < 0 || count < 0 || startIndex > target.Length - count)
            {
                throw new ArgumentOutOfRangeException(nameof(count));
            }

            int byteCount = CheckRegion<T>(count, bufferOffset);
            GCHandle handle = GCHandle.Alloc(target, GCHandleType.Pinned);
            try
            {
                IntPtr to = IntPtr.Add(handle.AddrOfPinnedObject(), startIndex * Marshal.SizeOf(typeof(T)));
                lock (_lock)
                {
                    int firstPart = Math.Min(byteCount, _data.Length - bufferOffset);
                    Marshal.Copy(_data, bufferOffset, to, firstPart);
                    Marshal.Copy(_data, 0, IntPtr.Add(to, firstPart), byteCount - firstPart);
                }
            }
            finally
            {
                handle.Free();
            }
        }

        private int CheckRegion<T>(int elementCount, int bufferOffset)
        {
            long byteCount = (long)elementCount * Marshal.SizeOf(typeof(T));
            if (bufferOffset < 0 || bufferOffset >= _data.Length || byteCount > _data.Length)
            {
                throw new DirectSoundException("The region lies outside the buffer.");
            }

            return (int)byteCount;
        }

        private void OnTick(object state)
        {
            lock (_lock)
            {
                if (_timer != null)
                {
                    Advance();
                }
            }
        }

        private void Reanchor()
        {
            _anchorTicks = _clock.ElapsedTicks;
            _movedSinceAnchor = 0;
        }

        private void Advance()
        {
            if (_timer == null)
            {
                return;
            }

            long elapsed = _clock.ElapsedTicks - _anchorTicks;
            long frequency = Stopwatch.Frequency;
            long moved = elapsed / frequency * _bytesPerSecond + elapsed % frequency * _bytesPerSecond / frequency;
            moved -= moved % _blockAlignment;
            long step = moved - _movedSinceAnchor;
            if (step <= 0)
            {
                return;
            }

            _movedSinceAnchor = moved;
            long from = _position;
            long to = from + step;
            bool atEnd = !_looping && to >= _data.Length;
            if (atEnd)
            {
                to = _data.Length;
            }

            Signal(from, to);
            _position = (int)(to % _data.Length);
            if (atEnd)
            {
                StopTimer();
            }
        }

        // Signals every notification whose offset the cursor passed on its way from 'from' to 'to'.
        private void Signal(long from, long to)
        {
            foreach (NotificationPosition notification in _notifications)
            {
                long offset = notification.Offset;
                long first = offset > from ? offset : offset + ((from - offset) / _data.Length + 1) * _data.Length;
                if (first > to)
                {
                    continue;
                }

                try
                {
                    ((EventWaitHandle)notification.Event).Set();
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }

        private void StopTimer()
        {
            _timer.Dispose();
            _timer = null;
        }
    }
}
