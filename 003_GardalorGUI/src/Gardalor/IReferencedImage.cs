using System;
using System.Drawing;

namespace Gardalor
{
    public interface IReferencedImage : IDisposable
    {
        DateTime Timestamp { get; }

        Size Size { get; }

        int Stride { get; }

        int BitPerPixel { get; }

        IUnsafeBytes TryGetUnsafeBytes();
    }
}
