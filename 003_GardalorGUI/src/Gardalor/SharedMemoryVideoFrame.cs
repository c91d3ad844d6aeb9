using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace Gardalor
{
    /// <summary>
    /// Декодированный кадр, пиксели которого разделяются между ссылками; буфер освобождается с последней ссылкой.
    /// </summary>
    public class SharedMemoryVideoFrame : IVideoFrame
    {
        private readonly SharedPixels _pixels;
        private int _disposed;

        public SharedMemoryVideoFrame(Guid viewerId, int width, int height, int stride, McPixelFormats pixelFormat, DateTime timestamp, byte[] pixels)
            : this(viewerId, width, height, stride, pixelFormat, timestamp, new SharedPixels(pixels))
        {
        }

        private SharedMemoryVideoFrame(Guid viewerId, int width, int height, int stride, McPixelFormats pixelFormat, DateTime timestamp, SharedPixels pixels)
        {
            ViewerId = viewerId;
            Width = width;
            Height = height;
            Stride = stride;
            PixelFormat = pixelFormat;
            Timestamp = timestamp;
            _pixels = pixels;
        }

        public Guid ViewerId { get; }

        public int Width { get; }

        public int Height { get; }

        public int Stride { get; }

        public McPixelFormats PixelFormat { get; }

        public DateTime Timestamp { get; }

        public SharedMemoryVideoFrame AddReference()
        {
            _pixels.AddReference();
            return new SharedMemoryVideoFrame(ViewerId, Width, Height, Stride, PixelFormat, Timestamp, _pixels);
        }

        public SharedMemoryVideoFrame CreateReferencedFrameCopy()
        {
            return AddReference();
        }

        public IVideoFrame GetFrameShareAddRef()
        {
            return AddReference();
        }

        public IUnsafeBytes TryGetUnsafeBytes()
        {
            return _disposed == 0 ? new PinnedPixels(_pixels.AddReference()) : null;
        }

        public IUnsafeBytes LockPixels()
        {
            IUnsafeBytes bytes = TryGetUnsafeBytes();
            if (bytes == null)
            {
                throw new ObjectDisposedException(nameof(SharedMemoryVideoFrame));
            }
            return bytes;
        }

        public void Dispose()
        {
            if (Interlocked.Exchange(ref _disposed, 1) == 0)
            {
                _pixels.Release();
            }
        }

        private sealed class SharedPixels
        {
            private int _references = 1;

            public SharedPixels(byte[] bytes)
            {
                Bytes = bytes ?? throw new ArgumentNullException(nameof(bytes));
            }

            public byte[] Bytes { get; private set; }

            public SharedPixels AddReference()
            {
                if (Interlocked.Increment(ref _references) <= 1)
                {
                    throw new ObjectDisposedException(nameof(SharedMemoryVideoFrame));
                }
                return this;
            }

            public void Release()
            {
                if (Interlocked.Decrement(ref _references) == 0)
                {
                    Bytes = null;
                }
            }
        }

        private sealed class PinnedPixels : IUnsafeBytes
        {
            private readonly SharedPixels _pixels;
            private readonly int _offset;
            private GCHandle _handle;

            public PinnedPixels(SharedPixels pixels, int offset = 0)
            {
                _pixels = pixels;
                _offset = offset;
                _handle = GCHandle.Alloc(pixels.Bytes, GCHandleType.Pinned);
                Ptr = _handle.AddrOfPinnedObject() + offset;
            }

            public IntPtr Ptr { get; }

            public int Length => _pixels.Bytes.Length - _offset;

            public IUnsafeBytes CreateSubBytes(int offset)
            {
                return new PinnedPixels(_pixels.AddReference(), _offset + offset);
            }

            public void Dispose()
            {
                if (_handle.IsAllocated)
                {
                    _handle.Free();
                    _pixels.Release();
                }
            }
        }
    }
}
