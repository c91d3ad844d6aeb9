using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Config;
using Gardalor.GUI.PlansViewer;
using GUISDK.Helpers;

namespace Gardalor.GUI.Plans
{
    public sealed class PlansSelectorVm : BaseViewModel
    {
        public PlansSelectorVm(IList<SecPlan> plans)
        {
            Plans = plans ?? throw new ArgumentNullException(nameof(plans));
            SelectedPlan = Plans.FirstOrDefault();
        }

        public event EventHandler<SelectedPlanChangedEventArgs> SelectedPlanChanged;

        public IList<SecPlan> Plans { get; }

        public SecPlan SelectedPlan
        {
            get { return NotifyPropertyGet(() => SelectedPlan); }
            set
            {
                if (value == SelectedPlan)
                    return;
                NotifyPropertySet(() => SelectedPlan, value);
                if (value != null)
                {
                    SelectedPlanChanged?.Invoke(this, new SelectedPlanChangedEventArgs(value.Id));
                }
            }
        }

        public void SelectPlanWithCamera(Guid channelId)
        {
            var plan = Plans.FirstOrDefault(p => p.Cameras.Any(c => c.channel_id == channelId));
            if (plan != null)
            {
                SelectedPlan = plan;
            }
        }
    }
}
