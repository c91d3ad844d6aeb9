using System;
using System.Collections.Generic;

namespace Gardalor.GUI.CrossCameraTracking
{
    /// <summary>
    /// Индекс объектов движения архива на сервере.
    /// </summary>
    public interface ICrossCameraTrackingService
    {
        List<Pattern> FindMotionObjects(IList<Guid> channelIds, DateTime fromUtc, DateTime toUtc);

        List<Guid> GetChannelsWithIndexator();

        DateTime? GetArchiveStartTime(IList<Guid> channelIds);
    }
}
