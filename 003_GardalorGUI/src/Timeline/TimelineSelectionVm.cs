using System;
using System.Collections.Generic;
using System.Linq;
using GUISDK.Helpers;

namespace Gardalor.GUI.Timeline
{
    /// <summary>
    /// Выбранное на панели ТАЛ время: выбор пользователем, шаги по времени, кадрам и меткам событий, интервал экспорта.
    /// </summary>
    internal class TimelineSelectionVm : BaseViewModel
    {
        private readonly TimelinePanelVm _timelinePanelVm;
        private TimeZoneInfo _timeZone = TimeZoneInfo.Local;

        public TimelineSelectionVm(TimelinePanelVm timelinePanelVm)
        {
            _timelinePanelVm = timelinePanelVm;
            SelectedUtcTime = timelinePanelVm.EndUtcTime;
        }

        /// <summary>
        /// Пользователь выбрал время (на шкале, шагом или меткой события).
        /// </summary>
        public event EventHandler<TimeSelectedEventArgs> TimeSelected;

        /// <summary>
        /// Выбран шаг на следующий кадр.
        /// </summary>
        public event Action FrameStepModeSelected;

        /// <summary>
        /// В направлении шага больше нет меток событий.
        /// </summary>
        public event EventHandler<LastEventTimeSelectedEventArgs> LastEventTimeSelected;

        /// <summary>
        /// Выбрана метка события, которое надо показать в просмотрщиках.
        /// </summary>
        public event Action<TimelineMarkVm> EventVisualizing;

        public CalendarVm CalendarVm { get; set; }

        public DateTime SelectedUtcTime
        {
            get => NotifyPropertyGet(() => SelectedUtcTime);
            private set => NotifyPropertySet(() => SelectedUtcTime, value);
        }

        /// <summary>
        /// Выбранное время в выбранном часовом поясе панели.
        /// </summary>
        public DateTime SelectedZoneTime
        {
            get => NotifyPropertyGet(() => SelectedZoneTime);
            private set => NotifyPropertySet(() => SelectedZoneTime, value);
        }

        /// <summary>
        /// Положение выбранного времени в видимом интервале, от 0 до 1; установка выбирает время пользователем.
        /// </summary>
        public double SelectedPosition
        {
            get
            {
                double rangeTicks = (_timelinePanelVm.EndUtcTime - _timelinePanelVm.StartUtcTime).Ticks;
                return rangeTicks <= 0 ? 0 : (SelectedUtcTime - _timelinePanelVm.StartUtcTime).Ticks / rangeTicks;
            }

            set
            {
                long rangeTicks = (_timelinePanelVm.EndUtcTime - _timelinePanelVm.StartUtcTime).Ticks;
                SelectTime(_timelinePanelVm.StartUtcTime.AddTicks((long)(rangeTicks * value)), true);
            }
        }

        public DateTime? ExportStartUtcTime
        {
            get => NotifyPropertyGet(() => ExportStartUtcTime);
            private set => NotifyPropertySet(() => ExportStartUtcTime, value);
        }

        public DateTime? ExportEndUtcTime
        {
            get => NotifyPropertyGet(() => ExportEndUtcTime);
            private set => NotifyPropertySet(() => ExportEndUtcTime, value);
        }

        /// <summary>
        /// Выбирает время; панель сдвигает видимый интервал, если время вне его. Оповещает о выборе, только если
        /// <paramref name="isSelectedByUser"/> (время воспроизведения сетка ставит без оповещения).
        /// </summary>
        public void SelectTime(DateTime utcTime, bool isSelectedByUser)
        {
            SelectedUtcTime = utcTime;
            SelectedZoneTime = TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utcTime, DateTimeKind.Utc), _timeZone);
            if (CalendarVm != null)
            {
                CalendarVm.DateTimeUtcPickerValue = utcTime;
            }

            _timelinePanelVm.ShowTime(utcTime);
            UpdatePosition();
            if (isSelectedByUser)
            {
                TimeSelected?.Invoke(this, new TimeSelectedEventArgs(utcTime));
            }
        }

        public void SetTimeZone(TimeZoneInfo timeZone)
        {
            _timeZone = timeZone;
            SelectedZoneTime = TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(SelectedUtcTime, DateTimeKind.Utc), timeZone);
        }

        public void UpdatePosition()
        {
            OnPropertyChanged(nameof(SelectedPosition));
        }

        public void ShiftSelectedTime(TimeSpan shift)
        {
            SelectTime(SelectedUtcTime + shift, true);
        }

        public void SelectNextFrame()
        {
            FrameStepModeSelected?.Invoke();
        }

        /// <summary>
        /// Выбирает ближайшую в направлении шага метку события дорожек (выделенной дорожки, если
        /// <paramref name="isSingleCameraTimeline"/> и она есть); если меток нет, оповещает о последнем событии.
        /// </summary>
        public void SelectNextEvent(bool isBackwardDirection, bool isSingleCameraTimeline)
        {
            if (!TryFindNextMark(isBackwardDirection, isSingleCameraTimeline, out TimelineTrackVm track, out TimelineMarkVm mark))
            {
                LastEventTimeSelected?.Invoke(this, new LastEventTimeSelectedEventArgs(isBackwardDirection));
                return;
            }

            track.TrySetSelectedMark(mark);
            SelectTime(mark.EventUtcTime, true);
            EventVisualizing?.Invoke(mark);
        }

        /// <summary>
        /// Оповещает о последнем событии для каждого направления, в котором от выбранного времени меток больше нет.
        /// </summary>
        public void CheckIfLastEventTimeIsReached(bool isSingleCameraTimeline)
        {
            if (!TryFindNextMark(false, isSingleCameraTimeline, out _, out _))
            {
                LastEventTimeSelected?.Invoke(this, new LastEventTimeSelectedEventArgs(false));
            }

            if (!TryFindNextMark(true, isSingleCameraTimeline, out _, out _))
            {
                LastEventTimeSelected?.Invoke(this, new LastEventTimeSelectedEventArgs(true));
            }
        }

        public void SetCurrentSelectedTimeAsExportStart()
        {
            ExportStartUtcTime = SelectedUtcTime;
            if (ExportEndUtcTime < ExportStartUtcTime)
            {
                ExportEndUtcTime = null;
            }
        }

        public void SetCurrentSelectedTimeAsExportEnd()
        {
            ExportEndUtcTime = SelectedUtcTime;
            if (ExportStartUtcTime > ExportEndUtcTime)
            {
                ExportStartUtcTime = null;
            }
        }

        private bool TryFindNextMark(bool isBackwardDirection, bool isSingleCameraTimeline, out TimelineTrackVm nextTrack, out TimelineMarkVm nextMark)
        {
            nextTrack = null;
            nextMark = null;
            IEnumerable<TimelineTrackVm> tracks = isSingleCameraTimeline && _timelinePanelVm.SelectedTrack != null
                ? new[] { _timelinePanelVm.SelectedTrack }
                : _timelinePanelVm.VisibleTracks.ToArray();
            foreach (TimelineTrackVm track in tracks)
            {
                if (!track.TryGetNextMark(SelectedUtcTime, out TimelineMarkVm mark, isBackwardDirection))
                {
                    continue;
                }

                bool isCloser = nextMark == null
                    || (isBackwardDirection ? mark.EventUtcTime > nextMark.EventUtcTime : mark.EventUtcTime < nextMark.EventUtcTime);
                if (isCloser)
                {
                    nextTrack = track;
                    nextMark = mark;
                }
            }

            return nextMark != null;
        }
    }
}
