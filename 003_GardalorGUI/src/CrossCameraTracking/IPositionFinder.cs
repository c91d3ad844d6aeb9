using System.Collections.Generic;
using Gardalor.Archiving;

namespace Gardalor.GUI.CrossCameraTracking
{
    public interface IPositionFinder
    {
        int FindPositionForPattern(FramePartLink newPattern, List<FramePartLink> patterns);
    }
}
