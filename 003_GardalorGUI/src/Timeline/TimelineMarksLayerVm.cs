/*
 * Keeps all timeline marks in one time-sorted list and publishes, for the current range, a display
 * list in which marks close together on the scale are merged into group marks. Adding or clearing
 * marks, or a range or scale change, cancels any pending rebuild and starts one on a worker thread
 * whose result reaches the UI thread unless cancelled. A single-slot semaphore guards the full
 * list, and the selected mark is remembered individually so each rebuild can reselect it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GUISDK;
using GUISDK.Helpers;

namespace Gardalor.GUI.Timeline
{
    internal class TimelineMarksLayerVm : TimelineBaseLayerVm
    {
        /// <summary>
        /// Grouping threshold in scale divisions: a mark joins a group when closer than this to its
        /// last mark and within twice this of its first.
        /// </summary>
        private const int MinDistanceBetweenMarksInScaleDivisions = 12;
        private readonly List<TimelineMarkVm> _allMarks = new List<TimelineMarkVm>();
        /// <summary>
        /// Count of one, so only one of add, clear, lookup or rebuild touches _allMarks at a time.
        /// </summary>
        private SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);
        private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
        /// <summary>
        /// The individual mark that TrySetSelectedMark reapplies after each rebuild.
        /// </summary>
        private TimelineMarkVm _manuallySelectedMark;

        public TimelineMarksLayerVm(DateTime startUtcTime, DateTime endUtcTime)
        {
            StartUtcTime = startUtcTime;
            EndUtcTime = endUtcTime;
        }

        public ObservableCollection<TimelineMarkVm> MarksInTimeRange { get; } = new ObservableCollection<TimelineMarkVm>();

        public TimelineMarkVm SelectedMark
        {
            get => NotifyPropertyGet(() => SelectedMark);
            set
            {
                NotifyPropertySet(() => SelectedMark, value);

                if (value == null)
                    return;

                // A selected group is remembered by its first mark, so the next rebuild looks up
                // that mark rather than the old group object.
                var groupMark = value as TimelineMarkGroupVm;
                _manuallySelectedMark = groupMark != null
                    ? groupMark.GroupedMarks.FirstOrDefault()
                    : value;
            }
        }

        public async Task AddMarksAsync(List<TimelineMarkVm> marks)
        {
            // Cancelling first lets a rebuild that is waiting on the semaphore or still building
            // drop out instead of publishing a list without the new marks.
            _cancellationTokenSource?.Cancel();

            // The wait is queued here, so calls keep their order, but it is awaited and released
            // off the calling thread, so a lookup on that thread cannot block the release.
            var semaphoreWait = _semaphore.WaitAsync();

            await Task.Run(async () =>
            {
                await semaphoreWait;

                try
                {
                    await AddMarksInChronologicalOrderAsync(marks);
                }
                finally
                {
                    _semaphore.Release();
                }
            });

            await UpdateElementsInTimeRangeAsync();
        }

        public async Task ClearMarksAsync()
        {
            _cancellationTokenSource?.Cancel();

            await _semaphore.WaitAsync();

            try
            {
                _allMarks.Clear();
            }
            finally
            {
                _semaphore.Release();
            }

            await UpdateElementsInTimeRangeAsync();
        }

        /// <summary>
        /// TryGetNextMarkUtcTime
        /// </summary>
        /// <returns>Если метка найдкна, то возвращает true, иначе false</returns>
        public bool TryGetNextMarkUtcTime(DateTime fromUtcTime, out TimelineMarkVm mark, bool isBackwardDirection = false)
        {
            mark = null;
            // Blocking wait on the calling thread. With _allMarks sorted by time, these pick the
            // nearest mark strictly after or before fromUtcTime, so searching forward from 10:05
            // past marks at 10:00 and 10:05 returns false.
            _semaphore.Wait();

            var res = isBackwardDirection
                ? _allMarks.LastOrDefault(m => m.EventUtcTime < fromUtcTime)
                : _allMarks.FirstOrDefault(m => m.EventUtcTime > fromUtcTime);
            _semaphore.Release();
            if (res == null)
                return false;

            mark = res;
            return true;
        }

        /// <summary>
        /// Пытается устовновить метку, которую далее будет подсвечивать элемент управления.
        /// </summary>
        /// <returns>Возвращает true, еслии метка найдена.</returns>
        public bool TrySetSelectedMark(TimelineMarkVm markVm)
        {
            // Assigning through the property runs its setter, which may store a group's first
            // mark; the assignment below then overwrites that choice. Matching uses each displayed
            // mark's virtual Equals.
            SelectedMark = MarksInTimeRange.FirstOrDefault(mark => mark.Equals(markVm));

            var hasSelectedMark = SelectedMark != null;
            var isSelectedMarkGrouped = SelectedMark is TimelineMarkGroupVm;

            // When the match is a group, the mark passed in is kept rather than the group, so
            // later rebuilds look for that exact mark; no match clears the remembered mark.
            _manuallySelectedMark = hasSelectedMark
                ? isSelectedMarkGrouped
                    ? markVm
                    : SelectedMark
                : null;

            return hasSelectedMark;
        }

        protected override void UpdateElementsInTimeRange()
        {
            // ReSharper disable once UnusedVariable
            var task = UpdateElementsInTimeRangeAsync();
        }

        private async Task UpdateElementsInTimeRangeAsync()
        {
            _cancellationTokenSource?.Cancel();

            // Ranges longer than one hour show no marks, e.g. 09:00 to 10:30 clears the list;
            // exactly one hour still builds.
            if (EndUtcTime - StartUtcTime > TimeSpan.FromHours(1))
            {
                MarksInTimeRange.Clear();
                return;
            }

            _cancellationTokenSource = new CancellationTokenSource();
            var cancellationToken = _cancellationTokenSource.Token;

            await Task.Run(() =>
            {
                try
                {
                    var marksInTimeRange = GetMarksInTimeRange(cancellationToken);

                    // The list is posted to the UI thread; cancellation is checked again there
                    // because a newer rebuild may have started after this list was built.
                    Invoking.BeginInvokeIfRequired(() =>
                    {
                        if (cancellationToken.IsCancellationRequested)
                            return;

                        MarksInTimeRange.Clear();
                        MarksInTimeRange.AddRange(marksInTimeRange);

                        TrySetSelectedMark(_manuallySelectedMark);
                    });
                }
                catch (OperationCanceledException)
                {
                }
            }, cancellationToken);
        }

        private async Task AddMarksInChronologicalOrderAsync(ICollection<TimelineMarkVm> marks)
        {
            await Task.Run(() =>
            {
                _allMarks.AddRange(marks);
                _allMarks.Sort((m1, m2) => m1.EventUtcTime.CompareTo(m2.EventUtcTime));
            });
        }

        private bool IsMarkInTimeRange(TimelineMarkVm mark)
        {
            return StartUtcTime <= mark.EventUtcTime && EndUtcTime >= mark.EventUtcTime;
        }

        private List<TimelineMarkVm> GetMarksInTimeRange(CancellationToken cancellationToken)
        {
            var resultMarks = new List<TimelineMarkVm>();

            // Distances are measured in scale divisions, so a zero division size returns an empty
            // list.
            if (TimeSpanPerScaleDivision == TimeSpan.Zero)
                return resultMarks;

            // Waiting with the token makes a cancelled rebuild throw OperationCanceledException
            // here, which the caller's catch swallows.
            _semaphore.Wait(cancellationToken);

            try
            {
                var marksInDisplayedTimeRange = _allMarks.Where(mark => IsMarkInTimeRange(mark));

                var marksToCombine = new List<TimelineMarkVm>();
                var groupStartTime = DateTime.Now;
                var groupEndTime = DateTime.Now;
                var groupType = TimelineMarkGroupType.Event;
                foreach (var mark in marksInDisplayedTimeRange)
                {
                    if (cancellationToken.IsCancellationRequested)
                        cancellationToken.ThrowIfCancellationRequested();

                    if (!marksToCombine.Any())
                    {
                        marksToCombine.Add(mark);
                        groupStartTime = mark.EventUtcTime;
                        groupEndTime = mark.EventUtcTime;
                        groupType = GetGroupTypeFromMark(mark);
                        continue;
                    }

                    var shiftForCombinedMark = CheckThatMarkCanBeAddedToGroup(groupStartTime, groupEndTime, mark.EventUtcTime);

                    if (shiftForCombinedMark)
                    {
                        marksToCombine.Add(mark);
                        groupEndTime = mark.EventUtcTime;
                        groupType = GetNewGroupType(groupType, mark.IsAlarm);
                        continue;
                    }

                    // A mark too far away closes the current group and starts a new one with
                    // itself.
                    TimelineMarkVm groupMark;
                    if (TryCreateGroupMark(marksToCombine, groupType, groupStartTime, groupEndTime, out groupMark))
                        resultMarks.Add(groupMark);

                    marksToCombine.Clear();

                    marksToCombine.Add(mark);
                    groupStartTime = mark.EventUtcTime;
                    groupEndTime = mark.EventUtcTime;
                    groupType = GetGroupTypeFromMark(mark);
                }

                TimelineMarkVm combinedMarkForLastGroup;
                // Flushes the last open group; with no marks in range the list is empty and
                // nothing is added.
                if (TryCreateGroupMark(marksToCombine, groupType, groupStartTime, groupEndTime, out combinedMarkForLastGroup))
                    resultMarks.Add(combinedMarkForLastGroup);
            }
            finally
            {
                _semaphore.Release();
            }

            return resultMarks;
        }

        private TimelineMarkGroupType GetGroupTypeFromMark(TimelineMarkVm mark)
        {
            return mark.IsAlarm
                ? TimelineMarkGroupType.Alarm
                : TimelineMarkGroupType.Event;
        }

        /// <summary>
        /// Example at 1 s per division: group 10:00:00 to 10:00:10 and mark 10:00:20 give 10 &lt;
        /// 12 and 20 &lt;= 24, so it joins; a next mark at 10:00:30 is 30 from the start, so it
        /// opens a new group.
        /// </summary>
        private bool CheckThatMarkCanBeAddedToGroup(DateTime groupStartTime, DateTime groupEndTime, DateTime markTime)
        {
            var distanceToStart = GetDistanceBetweenTimeStamps(markTime, groupEndTime);
            var distanceToEnd = GetDistanceBetweenTimeStamps(markTime, groupStartTime);

            var shiftForCombinedMark = distanceToStart < MinDistanceBetweenMarksInScaleDivisions
                                       && distanceToEnd <= 2 * MinDistanceBetweenMarksInScaleDivisions;

            return shiftForCombinedMark;
        }

        private double GetDistanceBetweenTimeStamps(DateTime firstTimeStamp, DateTime secondTimeStamp)
        {
            var timeSpan = firstTimeStamp - secondTimeStamp;
            // The ratio of the two spans is the distance in scale divisions, taken as absolute so
            // argument order does not matter.
            return Math.Abs(timeSpan.TotalDays / TimeSpanPerScaleDivision.TotalDays);
        }

        /// <summary>
        /// Alarm plus alarm stays Alarm and event plus event stays Event; any other mix, including
        /// adding to a Mixed group, gives Mixed.
        /// </summary>
        private TimelineMarkGroupType GetNewGroupType(TimelineMarkGroupType currentGroupType, bool isAddedMarkAlarm)
        {
            if (isAddedMarkAlarm && currentGroupType == TimelineMarkGroupType.Alarm)
                return TimelineMarkGroupType.Alarm;

            if (!isAddedMarkAlarm && currentGroupType == TimelineMarkGroupType.Event)
                return TimelineMarkGroupType.Event;

            return TimelineMarkGroupType.Mixed;
        }

        private bool TryCreateGroupMark(List<TimelineMarkVm> marksToCombine, TimelineMarkGroupType groupType, DateTime groupStartTime, DateTime groupEndTime, out TimelineMarkVm resultMark)
        {
            resultMark = null;

            if (!marksToCombine.Any())
                return false;

            // A lone mark is shown as itself, not wrapped in a group.
            if (marksToCombine.Count == 1)
            {
                resultMark = marksToCombine.First();
                return true;
            }

            // The group sits halfway between its first and last mark, e.g. 10:00:00 and 10:00:20
            // give 10:00:10.
            var groupMarkUtcTime = groupStartTime.AddDays((groupEndTime - groupStartTime).TotalDays / 2);

            resultMark = new TimelineMarkGroupVm(marksToCombine.First().CameraId, groupMarkUtcTime, marksToCombine, groupType);
            return true;
        }
    }
}
