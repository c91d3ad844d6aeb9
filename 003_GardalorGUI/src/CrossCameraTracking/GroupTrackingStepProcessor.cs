using System;
using System.Collections.Generic;
using System.Linq;

namespace Gardalor.GUI.CrossCameraTracking
{
    /// <summary>
    /// Шаги поиска межкамерного сопровождения: двухминутные интервалы архива от образца вперёд или назад
    /// и кандидаты каналов с индексатором в текущем интервале.
    /// </summary>
    public class GroupTrackingStepProcessor
    {
        public static readonly TimeSpan StepLength = TimeSpan.FromMinutes(2);

        private readonly ICrossCameraTrackingService _service;
        private bool _hasStep;

        public GroupTrackingStepProcessor(ICrossCameraTrackingService service, Pattern startPattern)
        {
            _service = service ?? throw new ArgumentNullException(nameof(service));
            StartCrossCameraMotionObjectModel = startPattern ?? throw new ArgumentNullException(nameof(startPattern));
            CurrentStepStart = startPattern.CurrentPatternTime;
            CurrentStepEnd = startPattern.CurrentPatternTime;
        }

        public Pattern StartCrossCameraMotionObjectModel { get; }

        public DateTime CurrentStepStart { get; private set; }

        public DateTime CurrentStepEnd { get; private set; }

        public bool IsArchiveStartReached { get; private set; }

        public bool IsArchiveEndReached => CurrentStepEnd >= DateTime.UtcNow;

        public List<Guid> GetChannelsWithIndexator()
        {
            return _service.GetChannelsWithIndexator();
        }

        /// <summary>
        /// Переходит к следующему (или предыдущему) интервалу; false, если архив в этом направлении кончился.
        /// </summary>
        public bool MoveStep(bool forward, IList<Guid> channelIds)
        {
            if (forward)
            {
                if (IsArchiveEndReached)
                {
                    return false;
                }

                var start = _hasStep ? CurrentStepEnd : StartCrossCameraMotionObjectModel.CurrentPatternTime;
                SetStep(start, start + StepLength);
                IsArchiveStartReached = false;
                return true;
            }

            var archiveStart = _service.GetArchiveStartTime(channelIds);
            var end = _hasStep ? CurrentStepStart : StartCrossCameraMotionObjectModel.CurrentPatternTime;
            if (archiveStart == null || end <= archiveStart.Value)
            {
                IsArchiveStartReached = true;
                return false;
            }

            var stepStart = end - StepLength;
            IsArchiveStartReached = stepStart <= archiveStart.Value;
            SetStep(IsArchiveStartReached ? archiveStart.Value : stepStart, end);
            return true;
        }

        /// <summary>
        /// Объекты текущего интервала на каналах, кроме образца и уже выбранных; ближайшие по времени к выбранным — первыми.
        /// </summary>
        public List<Pattern> FindCandidates(IList<Guid> channelIds, IList<Pattern> selected)
        {
            var selectedIds = new HashSet<Guid>(selected.Select(p => p.Id)) { StartCrossCameraMotionObjectModel.Id };
            var times = selected.Select(p => p.CurrentPatternTime).DefaultIfEmpty(StartCrossCameraMotionObjectModel.CurrentPatternTime).ToList();
            return _service.FindMotionObjects(channelIds, CurrentStepStart, CurrentStepEnd)
                .Where(p => !selectedIds.Contains(p.Id))
                .OrderBy(p => times.Min(t => Math.Abs((p.CurrentPatternTime - t).Ticks)))
                .ToList();
        }

        public double GetMinutesFromFirstObject()
        {
            var startTime = StartCrossCameraMotionObjectModel.CurrentPatternTime;
            return ((CurrentStepStart - startTime) + (CurrentStepEnd - startTime)).TotalMinutes / 2;
        }

        private void SetStep(DateTime start, DateTime end)
        {
            CurrentStepStart = start;
            CurrentStepEnd = end;
            _hasStep = true;
        }
    }
}
