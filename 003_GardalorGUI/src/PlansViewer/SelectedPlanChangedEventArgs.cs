/*
 * Event data holding only the identifier of the newly selected plan, set at construction.
 */
using System;

namespace Gardalor.GUI.PlansViewer
{
    public class SelectedPlanChangedEventArgs : EventArgs
    {
        public SelectedPlanChangedEventArgs(Guid selectedPlanId)
        {
            SelectedPlanId = selectedPlanId;
        }

        public Guid SelectedPlanId { get; }
    }
}
