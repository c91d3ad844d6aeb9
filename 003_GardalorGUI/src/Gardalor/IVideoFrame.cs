using System;

namespace Gardalor
{
    public interface IVideoFrame : IDisposable
    {
        int Width { get; }

        int Height { get; }

        int Stride { get; }

        McPixelFormats PixelFormat { get; }

        DateTime Timestamp { get; }

        IUnsafeBytes LockPixels();
    }
}
