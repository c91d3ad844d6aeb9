/*
 * Base for timeline layers that must rebuild their visible elements whenever the scale or time
 * range changes. Each override stores the new value in the base first, so the rebuild reads the
 * updated state.
 */
using System;

namespace Gardalor.GUI.Timeline
{
    internal abstract class TimelineBaseLayerVm : TimelineBaseElementVm
    {
        public override double ScaleDivisionsCount
        {
            get { return base.ScaleDivisionsCount; }
            set
            {
                base.ScaleDivisionsCount = value;
                UpdateElementsInTimeRange();
            }
        }

        public override void SetTimeRange(DateTime startUtcTime, DateTime endUtcTime)
        {
            base.SetTimeRange(startUtcTime, endUtcTime);

            UpdateElementsInTimeRange();
        }

        protected abstract void UpdateElementsInTimeRange();
    }
}
