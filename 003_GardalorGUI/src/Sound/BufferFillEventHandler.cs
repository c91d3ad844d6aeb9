using System;

namespace Gardalor.Sound
{
    public delegate void BufferFillEventHandler(IntPtr buffer, int size);
}
