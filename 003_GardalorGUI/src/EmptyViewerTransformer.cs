/*
 * A pass-through transformer that wraps frames without changing them and has nothing to clear.
 */
using Gardalor.Config;
using Gardalor.Draw;

namespace Gardalor.GUI
{
    /// <summary>
    /// Пустой <see cref="IViewerTransformer"/>
    /// </summary>
    public class EmptyViewerTransformer : IViewerTransformer
    {
        /// <inheritdoc />
        public IVideoFrame TryTransformFrame(SharedMemoryVideoFrame sharedMemoryVideoFrame)
        {
            // The shared-memory frame is only wrapped to fit the IVideoFrame return type.
            return sharedMemoryVideoFrame.ToSharedMemoryVideoFrameWrapper();
        }

        /// <inheritdoc />
        public void ClearTransformers()
        {
        }
    }
}
