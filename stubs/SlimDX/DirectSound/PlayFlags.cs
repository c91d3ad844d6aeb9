// Stand-in for SlimDX (no real sound or graphics device): how a sound buffer plays.
using System;

namespace SlimDX.DirectSound
{
    [Flags]
    public enum PlayFlags
    {
        None = 0,
        Looping = 1
    }
}
