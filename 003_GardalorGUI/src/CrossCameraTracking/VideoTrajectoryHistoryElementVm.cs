/*
 * View model for one entry of the video trajectory history. It holds a plan segment and the config
 * and resolves the segment's plan name once, at construction. IsLast and IsActive are exposed for
 * the owner to set.
 */
namespace Gardalor.GUI.CrossCameraTracking
{
    using System.Linq;

    using Config;
    using GUISDK.Helpers;

    internal class VideoTrajectoryHistoryElementVm : BaseViewModel
    {
        public IDataLicensePlateSurrogate TrajectoryPlanSegment
        {
            get { return NotifyPropertyGet(() => TrajectoryPlanSegment); }
            private set { NotifyPropertySet(() => TrajectoryPlanSegment, value); }
        }

        public CommonConfig CommonConfig
        {
            get { return NotifyPropertyGet(() => CommonConfig); }
            private set { NotifyPropertySet(() => CommonConfig, value); }
        }

        public string PlanName
        {
            get { return NotifyPropertyGet(() => PlanName); }
            private set { NotifyPropertySet(() => PlanName, value); }
        }

        public bool IsLast
        {
            get { return NotifyPropertyGet(() => IsLast); }
            set { NotifyPropertySet(() => IsLast, value); }
        }

        public bool IsActive
        {
            get { return NotifyPropertyGet(() => IsActive); }
            set { NotifyPropertySet(() => IsActive, value); }
        }

        public VideoTrajectoryHistoryElementVm(CommonConfig commonConfig, IDataLicensePlateSurrogate planSegment)
        {
            CommonConfig            = commonConfig;
            TrajectoryPlanSegment   = planSegment;
            // First throws InvalidOperationException when commonConfig.Plans has no plan with the
            // segment's PlanId. A null config or segment fails on this line too.
            PlanName                = commonConfig.Plans.First(p => p.Id == planSegment.PlanId).Name;
        }
    }
}
