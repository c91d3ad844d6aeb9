using Gardalor.Config;
using Gardalor.Draw;
using Gardalor.GUI.ArchiveViewer.Virtual;

namespace Gardalor.GUI
{
    /// <summary>
    /// Пустой <see cref="IViewerTransformer"/>
    /// </summary>
    public class EmptyViewerTransformer : IViewerTransformer
    {
        /// <inheritdoc />
        public SharedMemoryVideoFrameWrapper TryTransformFrame(SharedMemoryVideoFrame sharedMemoryVideoFrame)
        {
            return sharedMemoryVideoFrame.ToSharedMemoryVideoFrameWrapper();
        }

        /// <inheritdoc />
        public void ClearTransformers()
        {
        }
    }
}
