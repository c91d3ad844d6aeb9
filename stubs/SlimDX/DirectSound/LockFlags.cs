// Stand-in for SlimDX (no real sound or graphics device): how a buffer region is written.
using System;

namespace SlimDX.DirectSound
{
    [Flags]
    public enum LockFlags
    {
        None = 0
    }
}
