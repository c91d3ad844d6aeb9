/*
 * Immutable view model for one timeline segment: a UTC start, a UTC end and a fragment type, all
 * fixed in the constructor. Combined display segments are built as new instances.
 */
namespace Gardalor.GUI.Timeline
{
    using System;
    using NewArchive;
    using GUISDK.Helpers;

    class TimelineSegmentVm : BaseViewModel
    {
        public TimelineSegmentVm(DateTime startUtcTime, DateTime endUtcTime, FragmentTypes fragmentType)
        {
            StartUtcTime = startUtcTime;
            EndUtcTime = endUtcTime;
            FragmentType = fragmentType;
        }

        public FragmentTypes FragmentType { get; }
        public DateTime StartUtcTime { get; }
        public DateTime EndUtcTime { get; }
    }
}
