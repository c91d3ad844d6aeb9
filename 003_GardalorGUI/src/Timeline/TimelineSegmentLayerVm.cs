/*
 * Keeps a layer's full list of segments sorted by start time and publishes, for display, the ones
 * that touch the layer's time range, merged per fragment type. Every public mutator first cancels
 * any pending recompute, then edits the list under a single-slot semaphore, then starts a
 * recompute. The recompute runs on the thread pool. It takes the same semaphore, filters and
 * groups the segments, and joins neighbours closer than one scale division. It then hands the
 * result to Invoking.BeginInvokeIfRequired, which replaces SegmentsInTimeRange.
 */
namespace Gardalor.GUI.Timeline
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using GUISDK;
    using GUISDK.Helpers;

    class TimelineSegmentLayerVm : TimelineBaseLayerVm
    {
        /// <summary>
        /// Master list, kept sorted by StartUtcTime; read and written only while _semaphore is
        /// held.
        /// </summary>
        private readonly List<TimelineSegmentVm> _allSegments = new List<TimelineSegmentVm>();
        private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(initialCount: 1, maxCount: 1);
        /// <summary>
        /// Token of the latest recompute; each recompute replaces it and every mutator cancels it,
        /// so a stale result is dropped.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();


        public ObservableCollection<TimelineSegmentVm> SegmentsInTimeRange { get; } = new ObservableCollection<TimelineSegmentVm>();

        public TimelineSegmentLayerVm(DateTime startUtcTime, DateTime endUtcTime)
        {
            StartUtcTime = startUtcTime;
            EndUtcTime = endUtcTime;
        }

        /// <summary>
        /// Replaces all segments. Cancelling first lets a recompute blocked in
        /// GetElementsInTimeRange give up its wait. The recompute comes after the release, because
        /// it takes the semaphore again on another thread; awaiting it inside the try would leave
        /// that wait blocked on a slot this method still holds.
        /// </summary>
        public async Task SetSegmentsAsync(ICollection<TimelineSegmentVm> segments)
        {
            _cancellationTokenSource?.Cancel();
            await _semaphore.WaitAsync();
            try
            {
                _allSegments.Clear();
                await AddSegmentsInChronologicalOrderAsync(segments);
            }
            finally
            {
                _semaphore.Release();
            }

            await UpdateElementsInTimeRangeAsync();
        }

        /// <summary>
        /// Keeps existing segments, appends the new ones and re-sorts the whole list.
        /// </summary>
        public async Task AddSegmentsAsync(ICollection<TimelineSegmentVm> segments)
        {
            _cancellationTokenSource?.Cancel();
            await _semaphore.WaitAsync();
            try
            {
                await AddSegmentsInChronologicalOrderAsync(segments);
            }
            finally
            {
                _semaphore.Release();
            }
            await UpdateElementsInTimeRangeAsync();
        }

        /// <summary>
        /// Removes the first segment in start order whose span contains the time, both ends
        /// included. When none matches, the early return still releases the semaphore through
        /// finally but skips the recompute.
        /// </summary>
        public async Task RemoveSegmentAsync(DateTime segmentUtcTime)
        {
            _cancellationTokenSource?.Cancel();
            await _semaphore.WaitAsync();
            try
            {
                var segmentToRemove = _allSegments.FirstOrDefault(segment => segment.StartUtcTime <= segmentUtcTime && segment.EndUtcTime >= segmentUtcTime);
                if (segmentToRemove == null)
                {
                    return;
                }

                _allSegments.Remove(segmentToRemove);
            }
            finally
            {
                _semaphore.Release();
            }
            await UpdateElementsInTimeRangeAsync();
        }

        public async Task ClearSegmentsAsync()
        {
            _cancellationTokenSource?.Cancel();
            await _semaphore.WaitAsync();
            try
            {
                _allSegments.Clear();
            }
            finally
            {
                _semaphore.Release();
            }

            await UpdateElementsInTimeRangeAsync();
        }

        /// <summary>
        /// Base-class hook; starts the recompute without awaiting it, so the caller goes on before
        /// SegmentsInTimeRange changes.
        /// </summary>
        protected override void UpdateElementsInTimeRange()
        {
            UpdateElementsInTimeRangeAsync();
        }

        private async Task UpdateElementsInTimeRangeAsync()
        {
            // With a zero division length no merging can be computed, so the published collection
            // is left unchanged.
            if (TimeSpanPerScaleDivision == TimeSpan.Zero)
            {
                return;
            }

            // Cancel the previous run, then capture a fresh token; only this run's token is
            // checked below.
            _cancellationTokenSource?.Cancel();
            _cancellationTokenSource = new CancellationTokenSource();
            CancellationToken cancellationToken = _cancellationTokenSource.Token;
            await Task.Run(() =>
            {
                try
                {
                    var segmentsInTimeRange = GetElementsInTimeRange(cancellationToken);
                    Invoking.BeginInvokeIfRequired(() =>
                    {
                        // Checked again on the dispatching side, so a run cancelled after its list
                        // was built never overwrites a newer result.
                        if (cancellationToken.IsCancellationRequested)
                        {
                            return;
                        }

                        SegmentsInTimeRange.Clear();
                        SegmentsInTimeRange.AddRange(segmentsInTimeRange);
                    });
                }
                catch (OperationCanceledException)
                {
                }
            }, cancellationToken);
        }

        /// <summary>
        /// Groups the segments that touch the range by fragment type and merges each group. GroupBy
        /// keeps source order within a group, so each group stays sorted by start, as the merge
        /// step needs. Waiting with the token throws OperationCanceledException if the run is
        /// cancelled while blocked.
        /// </summary>
        private List<TimelineSegmentVm> GetElementsInTimeRange(CancellationToken cancellationToken)
        {
            var combinedSegments = new List<TimelineSegmentVm>();

            _semaphore.Wait(cancellationToken);
            try
            {
                foreach (var group in _allSegments
                                      .Where(segment => IsSegmentInTimeRange(segment))
                                      .GroupBy(s => s.FragmentType))
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                    }

                    var segmentsOfSameType = group.AsEnumerable();
                    var combinedSegmentsOfSameType = CombineSegmentsOfTheSameType(segmentsOfSameType, cancellationToken);
                    combinedSegments.AddRange(combinedSegmentsOfSameType);
                }
            }
            finally
            {
                _semaphore.Release();
            }

            return combinedSegments;
        }

        /// <summary>
        /// Adds and sorts on the thread pool while the caller holds the semaphore; List.Sort is not
        /// stable, so segments with equal starts may swap.
        /// </summary>
        private async Task AddSegmentsInChronologicalOrderAsync(ICollection<TimelineSegmentVm> segments)
        {
            await Task.Run(() =>
            {
                _allSegments.AddRange(segments);
                _allSegments.Sort((s1, s2) => s1.StartUtcTime.CompareTo(s2.StartUtcTime));
            });
        }

        /// <summary>
        /// Bounds are inclusive. For a range of 10:00–11:00, a segment from 09:30 to 10:15 passes
        /// through endsInRange, one from 09:00 to 12:00 passes through fillsRange, and one from
        /// 08:00 to 09:59 is excluded.
        /// </summary>
        private bool IsSegmentInTimeRange(TimelineSegmentVm segment)
        {
            bool startsInRange = segment.StartUtcTime >= StartUtcTime && segment.StartUtcTime <= EndUtcTime;
            bool endsInRange = segment.EndUtcTime >= StartUtcTime && segment.EndUtcTime <= EndUtcTime;
            bool fillsRange = segment.StartUtcTime < StartUtcTime && segment.EndUtcTime > EndUtcTime;

            return startsInRange || endsInRange || fillsRange;
        }

        /// <summary>
        /// Walks one start-sorted group and collects consecutive segments into a run while each one
        /// starts within one division of the previous segment's end. Each finished run becomes one
        /// combined segment.
        /// </summary>
        private List<TimelineSegmentVm> CombineSegmentsOfTheSameType(IEnumerable<TimelineSegmentVm> segments, CancellationToken cancellationToken)
        {
            var combinedSegments = new List<TimelineSegmentVm>();

            if (TimeSpanPerScaleDivision == TimeSpan.Zero)
            {
                return combinedSegments;
            }

            var segmentsToCombine = new List<TimelineSegmentVm>();
            TimelineSegmentVm combinedSegment;
            foreach (var segment in segments)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                }

                var lastSegment = segmentsToCombine.LastOrDefault();
                if (lastSegment == null)
                {
                    segmentsToCombine.Add(segment);
                    continue;
                }

                var gap = segment.StartUtcTime - lastSegment.EndUtcTime;
                // Integer division truncates toward zero, so this holds only when the absolute gap
                // is under one division. With 10 s divisions, a 9 s gap gives 0 and is joined; a
                // 10 s gap gives 1 and starts a new run; a 25 s overlap gives -2 and also starts a
                // new run.
                if (Math.Abs(gap.Ticks / TimeSpanPerScaleDivision.Ticks) < 1)
                {
                    segmentsToCombine.Add(segment);
                }
                else
                {
                    // Closes the current run before starting a new one with this segment.
                    if (TryCreateCombinedSegment(segmentsToCombine, out combinedSegment))
                    {
                        combinedSegments.Add(combinedSegment);
                    }
                    segmentsToCombine.Clear();
                    segmentsToCombine.Add(segment);
                }
            }

            // Flushes the last run; an empty group yields nothing.
            if (TryCreateCombinedSegment(segmentsToCombine, out combinedSegment))
            {
                combinedSegments.Add(combinedSegment);
            }

            return combinedSegments;
        }

        /// <summary>
        /// Spans the first segment's start to the last segment's end. The span is widened to at
        /// least one division so it stays visible; with 5 min divisions, a 10:00–10:02 run becomes
        /// 10:00–10:05.
        /// </summary>
        private bool TryCreateCombinedSegment(List<TimelineSegmentVm> segmentsToCombine, out TimelineSegmentVm combinedSegment)
        {
            combinedSegment = null;

            if (!segmentsToCombine.Any())
            {
                return false;
            }

            if (TimeSpanPerScaleDivision == TimeSpan.Zero)
            {
                return false;
            }

            var startUtcTime = segmentsToCombine.First().StartUtcTime;
            var endUtcTime = segmentsToCombine.Last().EndUtcTime;
            var timeSpan = (endUtcTime - startUtcTime).Duration();
            if (timeSpan < TimeSpanPerScaleDivision.Duration())
            {
                endUtcTime = startUtcTime.AddTicks(TimeSpanPerScaleDivision.Duration().Ticks);
            }

            combinedSegment = new TimelineSegmentVm(startUtcTime, endUtcTime, segmentsToCombine.First().FragmentType);
            return true;
        }
    }
}
