// Stand-in for SlimDX (no real sound or graphics device): a texture wrapped around a pointer
// that another component made. No graphics memory stands behind it.
using System;

namespace SlimDX.Direct3D9
{
    public class Texture : ComObject
    {
        private Texture(IntPtr pointer)
            : base(pointer)
        {
        }

        public static Texture FromPointer(IntPtr pointer)
        {
            if (pointer == IntPtr.Zero)
            {
                throw new ArgumentNullException(nameof(pointer));
            }

            return new Texture(pointer);
        }

        public Surface GetSurfaceLevel(int level)
        {
            ThrowIfDisposed();
            if (level < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(level));
            }

            return new Surface();
        }
    }
}
