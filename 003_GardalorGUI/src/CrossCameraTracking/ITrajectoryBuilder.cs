using System.Collections.Generic;

namespace Gardalor.GUI.CrossCameraTracking
{
    internal interface ITrajectoryBuilder
    {
        void Initiate(List<Pattern> objects);

        List<PlanSegment> GetPlanSegments();
    }
}
