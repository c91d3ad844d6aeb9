/*
 * Drives a set of per-reader receivers that load archive events for a shared settings object made
 * up of the cameras, time interval, action filters and analyst filters. The time-range event from
 * the listener and the public methods each update that settings object first. They then cancel
 * running loads by replacing the cancellation source, optionally clear the listener and the
 * receivers' loaded intervals, and start a new receive task on every receiver. While filter
 * loading is switched off, changes are only recorded, and switching it back on triggers a full
 * refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Gardalor.Action_;
using Gardalor.GUI.Timeline;
using Gardalor.Util.TaskUtility;

namespace Gardalor.GUI
{
    internal class TimelineReceivingElementsController<T> : ITimelineReceivingElementsController, IDisposable
        where T : ITimelineItemModel
    {
        private readonly IArchiveEventsListener<T> _archiveEventsListener;
        private readonly List<TimelineElementsReceiver<T>> _elementsReceivers;
        private readonly TimelineElementReceiverSettings _timelineElementReceiverSettings;
        private CancellationTokenSource _cancellationTokenSource;
        private bool _isFilterLoadingAvailable;

        /// <summary>
        /// The camera list is copied, so later changes to the caller's list do not affect what the
        /// controller compares against.
        /// </summary>
        public TimelineReceivingElementsController(List<IArchiveElementReader<T>> archiveElementReaders, List<Guid> selectedCameras, DateTime minDateTimeLocal, DateTime maxDateTimeLocal, IArchiveEventsListener<T> archiveEventsListener)
        {
            _archiveEventsListener = archiveEventsListener;
            _archiveEventsListener.TimeRangeChanged += LoadNewInterval;

            _timelineElementReceiverSettings = new TimelineElementReceiverSettings
            {
                LoadedCameras = new List<Guid>(selectedCameras),
                CurrentTimeInterval = new TimeInterval(minDateTimeLocal, maxDateTimeLocal)
            };
            _isFilterLoadingAvailable = true;

            _elementsReceivers = archiveElementReaders.Select(reader => new TimelineElementsReceiver<T>(reader, archiveEventsListener)).ToList();
            _cancellationTokenSource = new CancellationTokenSource();
        }

        /// <summary>
        /// Unsubscribing comes first so no new load can start while running loads are cancelled and
        /// the events are cleared.
        /// </summary>
        public void Dispose()
        {
            _archiveEventsListener.TimeRangeChanged -= LoadNewInterval;
            CancelBackgroundOperations();
            ClearAllEvents();
        }

        public void LoadNewInterval(object sender, ChangedIntervalEventArgs changedIntervalEventArgs)
        {
            // The interval is stored even while loading is off, so the next refresh uses the
            // latest range.
            _timelineElementReceiverSettings.CurrentTimeInterval = changedIntervalEventArgs.NewTimeInterval;
            
            if (!_isFilterLoadingAvailable)
                return;

            CancelBackgroundOperations();

            foreach (var recipient in _elementsReceivers)
            {
                TaskLauncher.LaunchTask(
                    async () => await recipient.ReceiveUnloadedEventsAsync(_timelineElementReceiverSettings, _cancellationTokenSource.Token),
                    "Exception during task execution");
            }
        }
        
        /// <summary>
        /// Filter changes always cause a full clear and reload, because events already shown may no
        /// longer pass the new filters.
        /// </summary>
        public void LoadNewFilters(List<FilterAction> filterActions, List<Guid> selectedAnalysts)
        {
            _timelineElementReceiverSettings.Filters = filterActions;
            _timelineElementReceiverSettings.AnalystFilters = selectedAnalysts;

            if (!_isFilterLoadingAvailable)
                return;

            RefreshEvents();
        }

        public void LoadNewCameras(List<Guid> selectedCameras)
        {
            var loadedCameras = _timelineElementReceiverSettings.LoadedCameras;
            // Clears only when a camera was added. For example, with A and B loaded, selecting A
            // keeps the loaded events, while selecting A and C clears everything before loading.
            var cameraListWasExpanded = selectedCameras.Any(camera => !loadedCameras.Contains(camera));

            _timelineElementReceiverSettings.LoadedCameras = new List<Guid>(selectedCameras);

            if (!_isFilterLoadingAvailable)
                return;

            CancelBackgroundOperations();
            if (cameraListWasExpanded)
                ClearAllEvents();
            
            foreach (var recipient in _elementsReceivers)
            {
                TaskLauncher.LaunchTask(
                    async () => await recipient.ReceiveUnloadedEventsAsync(_timelineElementReceiverSettings, _cancellationTokenSource.Token),
                    "Exception during task execution");
            }
        }

        public void RefreshEvents()
        {
            CancelBackgroundOperations();
            ClearAllEvents();

            foreach (var recipient in _elementsReceivers)
            {
                TaskLauncher.LaunchTask(
                    async () => await recipient.ReceiveUnloadedEventsAsync(_timelineElementReceiverSettings, _cancellationTokenSource.Token),
                    "Exception during task execution");
            }
        }

        public void UpdateFiltersAvaibility(bool isFilterLoadingAvailable)
        {
            _isFilterLoadingAvailable = isFilterLoadingAvailable;

            if (!_isFilterLoadingAvailable)
                return;

            RefreshEvents();
        }

        /// <summary>
        /// The listener is cleared synchronously, while each receiver's intervals are cleared in
        /// its own launched task.
        /// </summary>
        private void ClearAllEvents()
        {
            _archiveEventsListener.ClearArchiveEvents();
            foreach (var recipient in _elementsReceivers)
            {
                TaskLauncher.LaunchTask(
                    async () => await recipient.ClearLoadedIntervalsAsync(),
                    "Exception during task execution");
            }
        }

        /// <summary>
        /// Every new load round gets a fresh source, so cancelling affects only tasks started
        /// before this call.
        /// </summary>
        private void CancelBackgroundOperations()
        {
            _cancellationTokenSource?.Cancel();
            _cancellationTokenSource = new CancellationTokenSource();
        }
    }
}
