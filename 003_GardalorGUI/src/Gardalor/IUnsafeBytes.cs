using System;

namespace Gardalor
{
    public interface IUnsafeBytes : IDisposable
    {
        IntPtr Ptr { get; }

        int Length { get; }

        IUnsafeBytes CreateSubBytes(int offset);
    }
}
