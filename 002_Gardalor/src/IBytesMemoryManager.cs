using System;

namespace Gardalor
{
    public interface IBytesMemoryManager : IDisposable
    {
        IReferencedBytes CreateReferencedBytes(int bytesCount);
    }
}
