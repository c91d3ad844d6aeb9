/*
 * Timeline item tied to a camera over a UTC start-end span.
 */
using System;

namespace Gardalor.GUI
{
    public interface ITimelineItemModel
    {
        Guid CameraId { get; }

        DateTime StartUtcTime { get; }

        DateTime EndUtcTime { get; }
    }
}
