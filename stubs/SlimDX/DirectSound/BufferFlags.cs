// Stand-in for SlimDX (no real sound or graphics device): capabilities asked of a sound buffer.
using System;

namespace SlimDX.DirectSound
{
    [Flags]
    public enum BufferFlags
    {
        None = 0,
        ControlVolume = 0x80,
        ControlPositionNotify = 0x100,
        GlobalFocus = 0x8000,
        GetCurrentPosition2 = 0x10000
    }
}
