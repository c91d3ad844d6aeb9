/*
 * Loads timeline items for a set of cameras and remembers, per camera, which time ranges are
 * already loaded, so that only the gaps are requested again. A request first widens the visible
 * interval by the reader's reserve percentage and clips it to just before now. It then skips all
 * work when the result is longer than the reader allows or no filter is set, and otherwise walks
 * the cameras one at a time. One semaphore serializes loading and clearing, so the loaded-range
 * map is never changed by two calls at once. Received items reach the listener through
 * BeginInvokeIfRequired.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Gardalor.Action_;
using Gardalor.GUI.Timeline;

namespace Gardalor.GUI
{
    internal class TimelineElementsReceiver<T> where T : ITimelineItemModel
    {
        /// <summary>
        /// Single-slot lock guarding the loaded-interval map across awaits.
        /// </summary>
        private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Per camera, the intervals already loaded, kept merged by AddNewLoadedTimeInterval.
        /// </summary>
        private readonly Dictionary<Guid, List<TimeInterval>> _loadedTimeIntervalsForCameraId =
            new Dictionary<Guid, List<TimeInterval>>();

        private readonly IArchiveEventsListener<T> _archiveEventsListener;
        private readonly IArchiveElementReader<T> _archiveElementReader;


        public TimelineElementsReceiver(IArchiveElementReader<T> archiveElementReader, IArchiveEventsListener<T> archiveEventsListener)
        {
            _archiveElementReader = archiveElementReader;
            _archiveEventsListener = archiveEventsListener;
        }

        /// <summary>
        /// After clearing, the next receive requests every range again.
        /// </summary>
        public async Task ClearLoadedIntervalsAsync()
        {
            await _semaphore.WaitAsync();
            try
            {
                _loadedTimeIntervalsForCameraId.Clear();
            }
            finally
            {
                _semaphore.Release();
            }
        }
        public async Task ReceiveUnloadedEventsAsync(TimelineElementReceiverSettings timelineElementReceiverSettings, CancellationToken cancellationToken)
        {
            // Works on a copy so the caller may change its settings while this call runs.
            var settings = timelineElementReceiverSettings.GetCopy();
            settings.CurrentTimeInterval = GetAdjustedCurrentInterval(settings.CurrentTimeInterval);
            // The limit is tested on the widened interval. With a 10% reserve, a 3.5-day view
            // becomes 4.2 days, which is above a 4-day allowance, so nothing is loaded unless
            // clipping at now shortens it.
            var compositionNotAllowed = IsIntervalGreaterThanAllowed(settings.CurrentTimeInterval);

            if (!settings.Filters.Any() || compositionNotAllowed)
                return;

            // Cancellation while waiting throws before the try, so the semaphore is released only
            // when it was taken.
            await _semaphore.WaitAsync(cancellationToken);
            try
            {
                foreach (var cameraId in settings.LoadedCameras)
                {
                    await ReceiveUnloadedEventsForSingleCameraAsync(cameraId, settings, cancellationToken);
                }
            }
            catch (OperationCanceledException ex)
            {
                // Cancellation reaches the caller; other errors are only logged.
                throw ex;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error when receiving timeline elements.(7475C603-96AA-4511-8184-396682D34831)");
            }
            finally
            {
                _semaphore.Release();
            }
        }

        private async Task ReceiveUnloadedEventsForSingleCameraAsync(Guid cameraId, TimelineElementReceiverSettings settings, CancellationToken cancellationToken)
        {
            var unloadedTimeIntervals = GetUnloadedTimeIntervals(cameraId, settings.CurrentTimeInterval);
            foreach (var unloadedInterval in unloadedTimeIntervals)
            {
                var utcTimeFrom = unloadedInterval.TimeFrom;
                // Pages through the gap: each request runs from utcTimeFrom to the gap's end, and
                // the next starts one tick after what was marked loaded. Example: a 10:00–12:00
                // gap whose first page ends at 10:40 continues from 10:40 plus one tick.
                while (utcTimeFrom <= unloadedInterval.TimeTo)
                {
                    if (cancellationToken.IsCancellationRequested)
                        cancellationToken.ThrowIfCancellationRequested();

                    var newEvents = await _archiveElementReader.ReceiveAsync(settings.Filters, settings.AnalystFilters, new List<Guid> { cameraId }, utcTimeFrom, unloadedInterval.TimeTo);
                    if (newEvents?.Any() == true)
                    {
                        // Listener errors are logged as warnings and do not stop loading.
                        GUISDK.Helpers.Invoking.BeginInvokeIfRequired(() =>
                        {
                            try
                            {
                                _archiveEventsListener.AddArchiveEvents(newEvents);
                            }
                            catch (Exception ex)
                            {
                                Logger.Warn(ex.Message);
                            }
                        });
                    }
                    // The range is recorded whether or not anything arrived; an empty result marks
                    // the whole rest of the gap loaded and ends the loop.
                    var newIntervalLoaded = GetNewLoadedInterval(newEvents, utcTimeFrom, unloadedInterval.TimeTo);
                    AddNewLoadedTimeInterval(cameraId, newIntervalLoaded);
                    utcTimeFrom = newIntervalLoaded.TimeTo.AddTicks(1);
                }
            }
        }

        private ICollection<TimeInterval> GetUnloadedTimeIntervals(Guid cameraId, TimeInterval currentInterval)
        {
            var loadedIntervals = GetLoadedTimeIntervals(cameraId);
            var unloadedIntervals = currentInterval.Except(loadedIntervals);
            return unloadedIntervals;
        }
        private ICollection<TimeInterval> GetLoadedTimeIntervals(Guid cameraId)
        {
            // A camera seen for the first time gets an empty list stored in the map, so later
            // additions change the stored list.
            if (_loadedTimeIntervalsForCameraId.TryGetValue(cameraId, out var timeIntervals))
                return timeIntervals;
            timeIntervals = new List<TimeInterval>();
            _loadedTimeIntervalsForCameraId.Add(cameraId, timeIntervals);
            return timeIntervals;
        }
        private TimeInterval GetNewLoadedInterval(List<T> receivedEvents, DateTime requestedFromUtcTime, DateTime requestedToUtcTime)
        {
            DateTime fromTime, toTime;
            if (receivedEvents?.Any() == true)
            {
                // With items, the range runs from the earlier of the requested start and the first
                // item start to the latest item end, which can lie beyond the requested end.
                var minStartTime = receivedEvents.Min(e => e.StartUtcTime.Ticks);
                fromTime = new DateTime(Math.Min(minStartTime, requestedFromUtcTime.Ticks), DateTimeKind.Utc);
                var maxEndTime = receivedEvents.Max(e => e.EndUtcTime.Ticks);
                toTime = new DateTime(maxEndTime, DateTimeKind.Utc);
            }
            else
            {
                fromTime = requestedFromUtcTime;
                toTime = requestedToUtcTime;
            }
            return new TimeInterval(fromTime, toTime);
        }
        private TimeInterval GetAdjustedCurrentInterval(TimeInterval currentSettingsInterval)
        {
            var adjustedInterval = currentSettingsInterval.GetCopy();
            var totalSpan = currentSettingsInterval.TimeTo - currentSettingsInterval.TimeFrom;
            // Example: a 10-hour view with a 10% reserve adds one hour on each side, giving 12
            // hours.
            var additionalSpanToReadInDays = totalSpan.TotalDays * _archiveElementReader.ReservedIntervalInPercent / 100.0;
            adjustedInterval.TimeFrom = currentSettingsInterval.TimeFrom.AddDays(-additionalSpanToReadInDays);
            adjustedInterval.TimeTo = currentSettingsInterval.TimeTo.AddDays(additionalSpanToReadInDays);

            var currentUtcTime = DateTime.UtcNow;
            // The end is held five seconds before the current time.
            if (adjustedInterval.TimeTo >= currentUtcTime)
                adjustedInterval.TimeTo = currentUtcTime.AddSeconds(-5);
            return adjustedInterval;
        }

        private bool IsIntervalGreaterThanAllowed(TimeInterval currentTimeInterval)
        {
            var isIntervalGreaterThanAllowed = currentTimeInterval.TimeTo - currentTimeInterval.TimeFrom >
                                               _archiveElementReader.AllowedIntervalTimeSpan;
            return isIntervalGreaterThanAllowed;
        }

        private void AddNewLoadedTimeInterval(Guid cameraId, TimeInterval newInterval)
        {
            var loadedTimeIntervals = GetLoadedTimeIntervals(cameraId);
            // Every stored interval touching the united one is removed and the united one takes
            // their place, so overlapping ranges collapse into one entry.
            var unitedInterval = newInterval.Unite(loadedTimeIntervals);
            var intervalsIntersectedWithNew = loadedTimeIntervals.Where(unitedInterval.IsIntersected).ToList();
            foreach (var intervalCoveredBynew in intervalsIntersectedWithNew)
                loadedTimeIntervals.Remove(intervalCoveredBynew);

            loadedTimeIntervals.Add(unitedInterval);
        }
    }
}
