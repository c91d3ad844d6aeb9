namespace Gardalor.GUI
{
    public interface IViewerTransformer
    {
        IVideoFrame TryTransformFrame(SharedMemoryVideoFrame sharedMemoryVideoFrame);

        void ClearTransformers();
    }
}
