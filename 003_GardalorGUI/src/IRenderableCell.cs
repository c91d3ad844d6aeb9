/*
 * Cell with an id and readiness flag that renders its buffered frame for a UTC time.
 */
using System;

namespace Gardalor.GUI
{
    public interface IRenderableCell
    {
        event Action StateChanged;

        Guid Id { get; }

        bool IsReadyForRendering { get; }

        void RenderBufferedVideoFrame(DateTime nowUtc, IRenderStatisticCollector renderStatisticCollector);
    }
}
