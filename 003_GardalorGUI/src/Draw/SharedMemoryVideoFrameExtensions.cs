namespace Gardalor.Draw
{
    public static class SharedMemoryVideoFrameExtensions
    {
        public static SharedMemoryVideoFrameWrapper ToSharedMemoryVideoFrameWrapper(this SharedMemoryVideoFrame frame)
        {
            return new SharedMemoryVideoFrameWrapper(frame);
        }
    }
}
