using System;
using System.Threading;

namespace Gardalor.VideoDecoding
{
    public static class CommonTools
    {
        /// <summary>
        /// Хранилище байтовых буферов размером не больше <paramref name="blockSize"/> и общим объёмом <paramref name="capacity"/>.
        /// </summary>
        public static IBytesMemoryManager CreateStorage(int capacity, int blockSize)
        {
            return new BytesMemoryManager(capacity, blockSize);
        }

        private sealed class BytesMemoryManager : IBytesMemoryManager
        {
            private readonly int _capacity;
            private readonly int _blockSize;
            private volatile bool _disposed;

            public BytesMemoryManager(int capacity, int blockSize)
            {
                _capacity = capacity;
                _blockSize = blockSize;
            }

            public IReferencedBytes CreateReferencedBytes(int bytesCount)
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(nameof(IBytesMemoryManager));
                }
                if (bytesCount > _blockSize || bytesCount > _capacity)
                {
                    throw new ArgumentOutOfRangeException(nameof(bytesCount));
                }
                return new ReferencedBytes(new byte[bytesCount], new int[] { 1 });
            }

            public void Dispose()
            {
                _disposed = true;
            }
        }

        private sealed class ReferencedBytes : IReferencedBytes
        {
            private readonly int[] _references;
            private int _disposed;

            public ReferencedBytes(byte[] buffer, int[] references)
            {
                Buffer = buffer;
                _references = references;
            }

            public byte[] Buffer { get; }

            public int Offset => 0;

            public int Length => Buffer.Length;

            public IReferencedBytes CreateReferencedBytesCopy()
            {
                Interlocked.Increment(ref _references[0]);
                return new ReferencedBytes(Buffer, _references);
            }

            public ReusableArray<byte> CreateReusableArray()
            {
                return new ReusableArray<byte>((byte[])Buffer.Clone());
            }

            public ReusableArray<byte> GetReusableArray()
            {
                return new ReusableArray<byte>(Buffer, Offset, Length);
            }

            public void Dispose()
            {
                if (Interlocked.Exchange(ref _disposed, 1) == 0)
                {
                    Interlocked.Decrement(ref _references[0]);
                }
            }
        }
    }
}
