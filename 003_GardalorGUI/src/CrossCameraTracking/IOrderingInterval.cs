using System;

namespace Gardalor.GUI.CrossCameraTracking
{
    /// <summary>
    /// Отрезок архива одного канала в общем порядке показа.
    /// </summary>
    public interface IOrderingInterval
    {
        Guid ChannelId { get; }

        DateTime DateTimeUtcStart { get; }

        DateTime DateTimeUtcEnd { get; }
    }
}
