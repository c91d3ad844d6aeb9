using System;

namespace Gardalor
{
    public interface IReferencedBytes : IDisposable
    {
        byte[] Buffer { get; }

        int Offset { get; }

        int Length { get; }

        IReferencedBytes CreateReferencedBytesCopy();

        ReusableArray<byte> CreateReusableArray();

        ReusableArray<byte> GetReusableArray();
    }
}
