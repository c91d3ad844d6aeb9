using System;
using System.Collections.Generic;
using Gardalor.Config;
using GUISDK.Helpers;

namespace Gardalor.GUI.CrossCameraTracking
{
    /// <summary>
    /// Видеотраектория: ролик выбранных объектов и участки их пути по планам.
    /// </summary>
    internal class VideoTrajectoryVm : BaseViewModel
    {
        public VideoTrajectoryVm(CommonConfig commonConfig, List<IOrderingInterval> archiveIntervals, ITrajectoryBuilder trajectoryBuilder)
        {
            if (trajectoryBuilder == null)
                throw new ArgumentNullException(nameof(trajectoryBuilder));

            ArchiveIntervals = archiveIntervals ?? throw new ArgumentNullException(nameof(archiveIntervals));
            History = new VideoTrajectoryHistoryVm(commonConfig, trajectoryBuilder.GetPlanSegments());
        }

        public List<IOrderingInterval> ArchiveIntervals { get; }

        public VideoTrajectoryHistoryVm History { get; }
    }
}
