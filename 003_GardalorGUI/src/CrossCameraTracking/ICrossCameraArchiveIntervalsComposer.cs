using System.Collections.Generic;

namespace Gardalor.GUI.CrossCameraTracking
{
    internal interface ICrossCameraArchiveIntervalsComposer
    {
        List<IOrderingInterval> ComposeArchiveIntervals(List<Pattern> objects);
    }
}
