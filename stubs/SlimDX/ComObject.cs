// Stand-in for SlimDX (no real sound or graphics device): base of the wrapped device objects.
using System;

namespace SlimDX
{
    public abstract class ComObject : IDisposable
    {
        protected ComObject()
            : this(IntPtr.Zero)
        {
        }

        protected ComObject(IntPtr comPointer)
        {
            ComPointer = comPointer;
        }

        public IntPtr ComPointer { get; }

        protected bool IsDisposed { get; private set; }

        public void Dispose()
        {
            if (IsDisposed)
            {
                return;
            }

            IsDisposed = true;
            Release();
            GC.SuppressFinalize(this);
        }

        protected virtual void Release()
        {
        }

        protected internal void ThrowIfDisposed()
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
        }
    }
}
