using System;
using System.Drawing;

namespace Gardalor
{
    /// <summary>
    /// Изображение кадра в байтовом буфере.
    /// </summary>
    internal class VideoFrameImage : ReferencedImageBase
    {
        private readonly IReferencedBytes _bytes;

        public VideoFrameImage(Guid viewerId, Size size, int stride, int bitPerPixel, IReferencedBytes bytes)
            : base(DateTime.UtcNow, size, stride, bitPerPixel)
        {
            ViewerId = viewerId;
            _bytes = bytes.CreateReferencedBytesCopy();
        }

        public Guid ViewerId { get; }

        public override IUnsafeBytes TryGetUnsafeBytes()
        {
            return new ReferencedImageUnsafeBytes(_bytes);
        }

        public override IReferencedData CreateReferencedCopy()
        {
            return new VideoFrameImage(ViewerId, Size, Stride, BitPerPixel, _bytes);
        }

        public override void Dispose()
        {
            _bytes.Dispose();
            base.Dispose();
        }
    }
}
