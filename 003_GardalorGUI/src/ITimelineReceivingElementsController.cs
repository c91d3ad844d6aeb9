/*
 * Reloads timeline elements when the interval, filters or cameras change; LoadNewInterval has
 * event-handler shape so it can subscribe directly to interval events, and filter loading can be
 * switched off.
 */
using System;
using System.Collections.Generic;

namespace Gardalor.GUI
{
    internal interface ITimelineReceivingElementsController : IDisposable
    {
        void LoadNewInterval(object sender, ChangedIntervalEventArgs changedIntervalEventArgs);

        void LoadNewFilters(List<FilterAction> filterActions, List<Guid> selectedAnalysts);

        void LoadNewCameras(List<Guid> selectedCameras);

        void UpdateFiltersAvaibility(bool isFilterLoadingAvailable);

        void RefreshEvents();
    }
}
