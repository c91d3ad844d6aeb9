/*
 * Generic listener over timeline item models that adds or clears archive events and raises an
 * event when the time range changes.
 */
using System;
using System.Collections.Generic;

namespace Gardalor.GUI.Timeline
{
    public interface IArchiveEventsListener<T> where T : ITimelineItemModel
    {
        event EventHandler<ChangedIntervalEventArgs> TimeRangeChanged;
        void AddArchiveEvents(List<T> items);
        void ClearArchiveEvents();
    }
}
