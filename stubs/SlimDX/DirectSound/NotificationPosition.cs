// Stand-in for SlimDX (no real sound or graphics device): an event signalled when the buffer's
// cursor reaches an offset.
using System.Threading;

namespace SlimDX.DirectSound
{
    public struct NotificationPosition
    {
        public int Offset { get; set; }

        public WaitHandle Event { get; set; }
    }
}
