/*
 * Exposes a referenced byte buffer as a raw pointer by pinning its array with a GC handle for as
 * long as this object lives. Each instance holds its own buffer reference and its own pin.
 * Sub-views share the buffer but add to the offset. Dispose unpins the array and releases the
 * reference.
 */
using System;
using System.Runtime.InteropServices;

namespace Gardalor
{
    internal class ReferencedImageUnsafeBytes : IUnsafeBytes, IReferencedData
    {
        private readonly IReferencedBytes _referencedBytes;
        private readonly GCHandle _pinnedArray;
        private readonly int _offset;

        public ReferencedImageUnsafeBytes(IReferencedBytes referencedBytes) : this(referencedBytes, 0)
        {
        }

        private ReferencedImageUnsafeBytes(IReferencedBytes referencedBytes, int offset)
        {
            if (referencedBytes == null)
            {
                throw new ArgumentNullException("referencedBytes");
            }

            _referencedBytes = referencedBytes.CreateReferencedBytesCopy();
            var pinnedArray = GCHandle.Alloc(_referencedBytes.Buffer, GCHandleType.Pinned);
            var pinnedPtr = pinnedArray.AddrOfPinnedObject();
            // The pointer combines the buffer's own start offset with this view's offset. For
            // example, a buffer offset of 16 and a view offset of 4 put Ptr 20 bytes past the
            // array start, and Length reports the buffer length minus 4.
            Ptr = pinnedPtr + _referencedBytes.Offset + offset;

            _pinnedArray = pinnedArray;
            _offset = offset;
        }

        public void Dispose()
        {
            _pinnedArray.Free();
            _referencedBytes.Dispose();
        }

        public IReferencedData CreateReferencedCopy()
        {
            return new ReferencedImageUnsafeBytes(_referencedBytes, _offset);
        }

        public IntPtr Ptr { get; }

        public int Length
        {
            get { return _referencedBytes.Length - _offset; }
        }

        public IUnsafeBytes CreateSubBytes(int offset)
        {
            return new ReferencedImageUnsafeBytes(_referencedBytes, _offset + offset);
        }
    }
}
