/*
 * Finds the next timeline mark from a local time, optionally going backward or limiting to
 * single-camera events. It also checks for record segments at a UTC time and sets the selected
 * mark.
 */
using System;

namespace Gardalor.GUI.Timeline
{
    internal interface ITimelineMarkPresenter
    {
        bool TryGetNextMark(DateTime fromTimeLocal, out TimelineMarkVm nextMark, bool areSingleCameraEvents = false, bool isBackwardDirection = false);
        bool AnyRecordSegmentsForTime(DateTime utcTime);
        void SetSelectedMark(TimelineMarkVm mark);
    }
}
