/*
 * An image whose pixels come from a referenced byte buffer. It takes its own copy of the reference
 * at construction, hands out pinned views over it, and releases that reference on Dispose.
 */
using System;
using System.Drawing;

namespace Gardalor
{
    internal class ReferencedImageBasedOnBytes : ReferencedImageBase
    {
        private readonly IReferencedBytes _referencedBytes;

        public ReferencedImageBasedOnBytes(DateTime timestamp, Size size, int stride, int bitPerPixel, IReferencedBytes referencedBytes)
            : base(timestamp, size, stride, bitPerPixel)
        {
            _referencedBytes = referencedBytes.CreateReferencedBytesCopy();
        }

        public override IUnsafeBytes TryGetUnsafeBytes()
        {
            // Each returned view pins the buffer for its own lifetime and must be disposed
            // separately from this image.
            return new ReferencedImageUnsafeBytes(_referencedBytes);
        }

        public override IReferencedData CreateReferencedCopy()
        {
            return new ReferencedImageBasedOnBytes(Timestamp, Size, Stride, BitPerPixel, _referencedBytes);
        }

        public override void Dispose()
        {
            _referencedBytes.Dispose();
            base.Dispose();
        }
    }
}
