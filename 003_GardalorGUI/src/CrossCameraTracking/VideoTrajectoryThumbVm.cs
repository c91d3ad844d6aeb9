/*
 * View model for one trajectory thumbnail, holding a plan segment and the shared configuration. At
 * construction it picks a display name: the matching plan's name from the configuration, or a
 * localized empty-plan text. Every property is read and written through the base class's
 * NotifyPropertyGet/NotifyPropertySet helpers, keyed by a property expression.
 */
using System;
using System.Linq;
using System.Windows;
using Gardalor.Config;
using Gardalor.GUI.Common;
using GUISDK.Helpers;
using MacroscopSDK;

namespace Gardalor.GUI.CrossCameraTracking
{
    internal class VideoTrajectoryThumbVm : BaseViewModel
    {
        #region Constructor

        public VideoTrajectoryThumbVm(CommonConfig commonConfig,
            PlanSegment planSegment)
        {
            CommonConfig = commonConfig;
            TrajectoryPlanSegment = planSegment;

            // The plan lookup runs only when the segment's plan id differs from Guid.Empty.
            IsPlanExist = !planSegment.GetPlanId().Equals(Guid.Empty);
            if (IsPlanExist)
            {
                // First throws InvalidOperationException when no plan has this id, so the
                // segment's plan must be in commonConfig.Plans.
                SecPlan plan = commonConfig.Plans.First(p => p.Id == planSegment.GetPlanId());
                PlanName = plan.Name;
            }
            else
            {
                PlanName = Localization.Strings.GUI.EasyCrossCameraTracking.EmptyPlan;
            }
        }

        #endregion

        #region Properties

        public PlanSegment TrajectoryPlanSegment
        {
            get { return NotifyPropertyGet(() => TrajectoryPlanSegment); }
            private set { NotifyPropertySet(() => TrajectoryPlanSegment, value); }
        }

        public CommonConfig CommonConfig
        {
            get { return NotifyPropertyGet(() => CommonConfig); }
            private set { NotifyPropertySet(() => CommonConfig, value); }
        }

        public String PlanName
        {
            get { return NotifyPropertyGet(() => PlanName); }
            private set { NotifyPropertySet(() => PlanName, value); }
        }

        /// <summary>
        /// The last three properties have public setters, so other code can change them after
        /// construction.
        /// </summary>
        public bool IsShowRightArrow
        {
            get { return NotifyPropertyGet(() => IsShowRightArrow); }
            set { NotifyPropertySet(() => IsShowRightArrow, value); }
        }

        public bool IsActive
        {
            get { return NotifyPropertyGet(() => IsActive); }
            set { NotifyPropertySet(() => IsActive, value); }
        }

        public bool IsPlanExist
        {
            get { return NotifyPropertyGet(() => IsPlanExist); }
            set { NotifyPropertySet(() => IsPlanExist, value); }
        }
    }
    #endregion
}
