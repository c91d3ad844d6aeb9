using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Gardalor.Config;

namespace Gardalor.GUI.CrossCameraTracking
{
    /// <summary>
    /// Строит траекторию выбранных объектов по планам: объекты по времени, каждый — в точке своей камеры на плане;
    /// подряд идущие объекты одного плана образуют один участок.
    /// </summary>
    public class TrajectoryBuilder : ITrajectoryBuilder
    {
        private readonly CommonConfig _commonConfig;
        private List<PlanSegment> _segments = new List<PlanSegment>();

        public TrajectoryBuilder(CommonConfig commonConfig)
        {
            _commonConfig = commonConfig ?? throw new ArgumentNullException(nameof(commonConfig));
        }

        public void Initiate(List<Pattern> objects)
        {
            var segments = new List<PlanSegment>();
            PlanSegment current = null;
            foreach (var pattern in objects.OrderBy(o => o.CurrentPatternTime))
            {
                SecPlan plan = FindPlan(pattern.ChannelId, current?.PlanId);
                Guid planId = plan?.Id ?? Guid.Empty;
                if (current == null || current.PlanId != planId)
                {
                    current = new PlanSegment(planId);
                    segments.Add(current);
                }

                PlansCamera camera = plan?.Cameras.First(c => c.channel_id == pattern.ChannelId);
                current.Add(pattern, camera == null ? (Point?)null : new Point(camera.x, camera.y));
            }

            _segments = segments;
        }

        public List<PlanSegment> GetPlanSegments()
        {
            return _segments;
        }

        private SecPlan FindPlan(Guid channelId, Guid? currentPlanId)
        {
            var plans = _commonConfig.Plans.Where(p => p.Cameras.Any(c => c.channel_id == channelId)).ToList();
            return plans.FirstOrDefault(p => p.Id == currentPlanId) ?? plans.FirstOrDefault();
        }
    }
}
