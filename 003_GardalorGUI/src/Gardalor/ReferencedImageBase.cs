/*
 * Holds an image's fixed metadata (timestamp, size, stride, bits per pixel) and guards every read
 * of it against use after Dispose. Subclasses supply the pixel bytes and copying through the two
 * abstract members. They release their own resources in Dispose before calling the base version,
 * which only raises the flag.
 */
using System;
using System.Drawing;

namespace Gardalor
{
    internal abstract class ReferencedImageBase : IReferencedData, IReferencedImage
    {
        private readonly DateTime _timestamp;
        private readonly Size _size;
        private readonly int _stride;
        private readonly int _bitPerPixel;
        /// <summary>
        /// Volatile, so that a Dispose on one thread is seen by property reads on another.
        /// </summary>
        private volatile bool _disposed;

        public DateTime Timestamp
        {
            get
            {
                CheckDisposed();
                return _timestamp;
            }
        }

        public Size Size
        {
            get
            {
                CheckDisposed();
                return _size;
            }
        }

        public int Stride
        {
            get
            {
                CheckDisposed();
                return _stride;
            }
        }

        public int BitPerPixel
        {
            get
            {
                CheckDisposed();
                return _bitPerPixel;
            }
        }

        protected ReferencedImageBase(DateTime timestamp, Size size, int stride, int bitPerPixel)
        {
            _timestamp = timestamp;
            _size = size;
            _stride = stride;
            _bitPerPixel = bitPerPixel;
        }

        public abstract IUnsafeBytes TryGetUnsafeBytes();
        public abstract IReferencedData CreateReferencedCopy();

        public virtual void Dispose()
        {
            _disposed = true;
        }

        private void CheckDisposed()
        {
            if (_disposed)
            {
                // Every property getter goes through this check, so any metadata read after
                // Dispose throws instead of returning values.
                throw new ObjectDisposedException("ReadonlyImageData");
            }
        }
    }
}
