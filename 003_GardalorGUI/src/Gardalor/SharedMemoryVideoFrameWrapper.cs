using System;

namespace Gardalor
{
    /// <summary>
    /// Кадр, отданный наружу своей ссылкой на разделяемый кадр.
    /// </summary>
    public class SharedMemoryVideoFrameWrapper : IVideoFrame
    {
        private readonly SharedMemoryVideoFrame _frame;

        public SharedMemoryVideoFrameWrapper(SharedMemoryVideoFrame frame)
        {
            _frame = frame.AddReference();
        }

        public int Width => _frame.Width;

        public int Height => _frame.Height;

        public int Stride => _frame.Stride;

        public McPixelFormats PixelFormat => _frame.PixelFormat;

        public DateTime Timestamp => _frame.Timestamp;

        public IUnsafeBytes LockPixels()
        {
            return _frame.LockPixels();
        }

        public void Dispose()
        {
            _frame.Dispose();
        }
    }
}
