/*
 * An image backed by a shared-memory video frame. The constructor takes its own referenced copy of
 * the frame, and byte access and copying delegate to that copy. Dispose releases the frame before
 * marking the base as disposed.
 */
using System;
using System.Drawing;

namespace Gardalor
{
    internal class ReferencedImageBasedOnSharedMemoryVideoFrame : ReferencedImageBase
    {
        private readonly SharedMemoryVideoFrame _sharedMemoryVideoFrame;

        public ReferencedImageBasedOnSharedMemoryVideoFrame(DateTime timestamp, Size size, int stride, int bitPerPixel, SharedMemoryVideoFrame sharedMemoryVideoFrame)
            : base(timestamp, size, stride, bitPerPixel)
        {
            _sharedMemoryVideoFrame = sharedMemoryVideoFrame.CreateReferencedFrameCopy();
        }

        public override IUnsafeBytes TryGetUnsafeBytes()
        {
            return _sharedMemoryVideoFrame.TryGetUnsafeBytes();
        }

        public override IReferencedData CreateReferencedCopy()
        {
            // The copy's constructor takes a further referenced copy of the held frame, so each
            // image owns and disposes exactly one frame reference.
            return new ReferencedImageBasedOnSharedMemoryVideoFrame(Timestamp, Size, Stride, BitPerPixel, _sharedMemoryVideoFrame);
        }

        public override void Dispose()
        {
            _sharedMemoryVideoFrame.Dispose();
            base.Dispose();
        }
    }
}
