using System;
using System.Drawing;

namespace Gardalor
{
    /// <summary>
    /// Изображение, пиксели которого - пиксели разделяемого кадра.
    /// </summary>
    internal class SharedMemoryFrameImage : ReferencedImageBasedOnSharedMemoryVideoFrame
    {
        public SharedMemoryFrameImage(Guid viewerId, Size size, int stride, int bitPerPixel, SharedMemoryVideoFrame frame)
            : base(frame.Timestamp, size, stride, bitPerPixel, frame)
        {
            ViewerId = viewerId;
        }

        public Guid ViewerId { get; }
    }
}
