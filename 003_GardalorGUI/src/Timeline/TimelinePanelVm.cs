using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GUISDK.Helpers;

namespace Gardalor.GUI.Timeline
{
    /// <summary>
    /// Панель ТАЛ: дорожки каналов сетки архива с фрагментами записи, событиями и выбранным временем в видимом интервале времени.
    /// </summary>
    internal class TimelinePanelVm : BaseViewModel,
        IArchiveEventsListener<TimelineEventMark>,
        IArchiveEventsListener<TimelineMotionDetectorSegment>,
        IArchiveEventsListener<TimelineArchiveEpisodeSegment>
    {
        private readonly List<TimelineEventMark> _eventMarks = new List<TimelineEventMark>();
        private readonly List<TimelineMotionDetectorSegment> _motionDetectorSegments = new List<TimelineMotionDetectorSegment>();
        private readonly List<TimelineArchiveEpisodeSegment> _archiveEpisodeSegments = new List<TimelineArchiveEpisodeSegment>();
        private ITimeZoneSettingsProvider _timeZoneSettingsProvider;
        private Guid? _trackFilterCameraId;
        private bool _isHighlighting;

        public TimelinePanelVm(ITimeZoneSettingsProvider timeZoneSettingsProvider)
        {
            var nowUtc = DateTime.UtcNow;
            StartUtcTime = nowUtc.AddHours(-1);
            EndUtcTime = nowUtc;
            SelectionVm = new TimelineSelectionVm(this);
            ScaleVm = new TimelineScaleVm(StartUtcTime, EndUtcTime, TimeZoneInfo.Local);
            TimeZones = new ObservableCollection<TimeZoneInfo> { TimeZoneInfo.Local };
            SelectedTimeZone = TimeZoneInfo.Local;
            InitializeTimeZones(timeZoneSettingsProvider);
        }

        /// <summary>
        /// Видимый интервал изменился.
        /// </summary>
        public event EventHandler<ChangedIntervalEventArgs> TimeRangeChanged;

        /// <summary>
        /// Пользователь выбрал дорожку камеры (или снял выбор: пустой идентификатор и место -1).
        /// </summary>
        public event EventHandler<CameraSelectedEventArgs> CameraSelected;

        public ObservableCollection<TimelineTrackVm> Tracks { get; } = new ObservableCollection<TimelineTrackVm>();

        /// <summary>
        /// Дорожки, которые показывает панель: все или только дорожки камеры фильтра.
        /// </summary>
        public ObservableCollection<TimelineTrackVm> VisibleTracks { get; } = new ObservableCollection<TimelineTrackVm>();

        public TimelineSelectionVm SelectionVm { get; }

        public TimelineScaleVm ScaleVm { get; }

        public ObservableCollection<TimeZoneInfo> TimeZones { get; }

        public DateTime StartUtcTime { get; private set; }

        public DateTime EndUtcTime { get; private set; }

        public TimeZoneInfo SelectedTimeZone
        {
            get => NotifyPropertyGet(() => SelectedTimeZone);
            set
            {
                NotifyPropertySet(() => SelectedTimeZone, value);
                SelectionVm.SetTimeZone(value);
                ScaleVm.SetTimeZone(value);
            }
        }

        public TimelineTrackVm SelectedTrack
        {
            get => NotifyPropertyGet(() => SelectedTrack);
            set
            {
                if (ReferenceEquals(SelectedTrack, value))
                {
                    return;
                }

                NotifyPropertySet(() => SelectedTrack, value);
                if (!_isHighlighting)
                {
                    CameraSelected?.Invoke(this, new CameraSelectedEventArgs(value?.CameraId ?? Guid.Empty, value?.PlaceIndex ?? -1));
                }
            }
        }

        public void InitializeTimeZones(ITimeZoneSettingsProvider timeZoneSettingsProvider)
        {
            _timeZoneSettingsProvider = timeZoneSettingsProvider;
            UpdateTimeZones();
        }

        public void SetTimeRange(DateTime startUtcTime, DateTime endUtcTime)
        {
            if (startUtcTime == StartUtcTime && endUtcTime == EndUtcTime)
            {
                return;
            }

            StartUtcTime = startUtcTime;
            EndUtcTime = endUtcTime;
            ScaleVm.SetTimeRange(startUtcTime, endUtcTime);
            foreach (TimelineTrackVm track in Tracks)
            {
                track.SetTimeRange(startUtcTime, endUtcTime);
            }

            SelectionVm.UpdatePosition();
            TimeRangeChanged?.Invoke(this, new ChangedIntervalEventArgs(startUtcTime, endUtcTime));
        }

        /// <summary>
        /// Сдвигает видимый интервал, не меняя его длины, так, чтобы время оказалось в его середине, если оно вне интервала.
        /// </summary>
        public void ShowTime(DateTime utcTime)
        {
            if (utcTime >= StartUtcTime && utcTime <= EndUtcTime)
            {
                return;
            }

            TimeSpan halfRange = TimeSpan.FromTicks((EndUtcTime - StartUtcTime).Ticks / 2);
            SetTimeRange(utcTime - halfRange, utcTime + halfRange);
        }

        /// <summary>
        /// Дорожки каналов по местам в сетке получают их фрагменты; дорожки других каналов убираются.
        /// </summary>
        public void SetFragments(List<ArchiveGridChannelWithFragments> channelsWithFragments)
        {
            foreach (TimelineTrackVm track in Tracks.Where(t => channelsWithFragments.All(c => c.ChannelId != t.CameraId || c.PlaceIndex != t.PlaceIndex)).ToList())
            {
                RemoveTrack(track);
            }

            foreach (ArchiveGridChannelWithFragments channel in channelsWithFragments.OrderBy(c => c.PlaceIndex))
            {
                TimelineTrackVm track = Tracks.FirstOrDefault(t => t.CameraId == channel.ChannelId && t.PlaceIndex == channel.PlaceIndex)
                    ?? AddTrack(channel.ChannelId, channel.ChannelName, channel.PlaceIndex);
                track.SetFragments(channel.Fragments);
            }

            UpdateVisibleTracks();
            UpdateTimeZones();
        }

        public void ClearFragments()
        {
            SelectedTrack = null;
            Tracks.Clear();
            UpdateVisibleTracks();
            UpdateTimeZones();
        }

        /// <summary>
        /// Просмотрщики мест сетки поменялись местами: дорожки меняются местами вместе с событиями своих камер.
        /// </summary>
        public void SwapTracks(int firstPlaceIndex, int secondPlaceIndex)
        {
            TimelineTrackVm first = Tracks.FirstOrDefault(t => t.PlaceIndex == firstPlaceIndex);
            TimelineTrackVm second = Tracks.FirstOrDefault(t => t.PlaceIndex == secondPlaceIndex);
            if (first != null)
            {
                RemoveTrack(first);
            }

            if (second != null)
            {
                RemoveTrack(second);
            }

            if (first != null)
            {
                AddTrack(first.CameraId, first.CameraName, secondPlaceIndex);
            }

            if (second != null)
            {
                AddTrack(second.CameraId, second.CameraName, firstPlaceIndex);
            }

            UpdateVisibleTracks();
        }

        /// <summary>
        /// Показывает только дорожки камеры <paramref name="cameraId"/>.
        /// </summary>
        public void ActivateTrackFilter(Guid cameraId)
        {
            _trackFilterCameraId = cameraId;
            UpdateVisibleTracks();
        }

        public void DeactivateTrackFilter()
        {
            _trackFilterCameraId = null;
            UpdateVisibleTracks();
        }

        /// <summary>
        /// Выделяет дорожку камеры, выбранной в сетке, не оповещая о выборе камеры.
        /// </summary>
        public void HighlightTrack(Guid cameraId)
        {
            SetSelectedTrackSilently(Tracks.FirstOrDefault(t => t.CameraId == cameraId));
        }

        /// <summary>
        /// Снимает выделение дорожки (выделена не более чем одна), не оповещая о выборе камеры.
        /// </summary>
        public void UnhighlightTrack(int placeIndex)
        {
            SetSelectedTrackSilently(null);
        }

        public void AddArchiveEvents(List<TimelineEventMark> items)
        {
            _eventMarks.AddRange(items);
            foreach (IGrouping<Guid, TimelineEventMark> cameraItems in items.GroupBy(i => i.CameraId))
            {
                foreach (TimelineTrackVm track in Tracks.Where(t => t.CameraId == cameraItems.Key))
                {
                    track.AddArchiveEvents(cameraItems.ToList());
                }
            }
        }

        public void AddArchiveEvents(List<TimelineMotionDetectorSegment> items)
        {
            _motionDetectorSegments.AddRange(items);
            foreach (IGrouping<Guid, TimelineMotionDetectorSegment> cameraItems in items.GroupBy(i => i.CameraId))
            {
                foreach (TimelineTrackVm track in Tracks.Where(t => t.CameraId == cameraItems.Key))
                {
                    track.AddArchiveEvents(cameraItems.ToList());
                }
            }
        }

        public void AddArchiveEvents(List<TimelineArchiveEpisodeSegment> items)
        {
            _archiveEpisodeSegments.AddRange(items);
            foreach (IGrouping<Guid, TimelineArchiveEpisodeSegment> cameraItems in items.GroupBy(i => i.CameraId))
            {
                foreach (TimelineTrackVm track in Tracks.Where(t => t.CameraId == cameraItems.Key))
                {
                    track.AddArchiveEvents(cameraItems.ToList());
                }
            }
        }

        public void ClearArchiveEvents()
        {
            _eventMarks.Clear();
            _motionDetectorSegments.Clear();
            _archiveEpisodeSegments.Clear();
            foreach (TimelineTrackVm track in Tracks)
            {
                track.ClearArchiveEvents();
            }
        }

        /// <summary>
        /// Новая дорожка получает уже полученные события своей камеры.
        /// </summary>
        private TimelineTrackVm AddTrack(Guid cameraId, string cameraName, int placeIndex)
        {
            var track = new TimelineTrackVm(cameraId, cameraName, placeIndex, StartUtcTime, EndUtcTime);
            Tracks.Insert(Tracks.Count(t => t.PlaceIndex < placeIndex), track);
            track.AddArchiveEvents(_eventMarks.Where(i => i.CameraId == cameraId).ToList());
            track.AddArchiveEvents(_motionDetectorSegments.Where(i => i.CameraId == cameraId).ToList());
            track.AddArchiveEvents(_archiveEpisodeSegments.Where(i => i.CameraId == cameraId).ToList());
            return track;
        }

        private void RemoveTrack(TimelineTrackVm track)
        {
            if (ReferenceEquals(SelectedTrack, track))
            {
                SetSelectedTrackSilently(null);
            }

            Tracks.Remove(track);
        }

        private void SetSelectedTrackSilently(TimelineTrackVm track)
        {
            _isHighlighting = true;
            try
            {
                SelectedTrack = track;
            }
            finally
            {
                _isHighlighting = false;
            }
        }

        private void UpdateVisibleTracks()
        {
            VisibleTracks.Clear();
            foreach (TimelineTrackVm track in Tracks.Where(t => _trackFilterCameraId == null || t.CameraId == _trackFilterCameraId))
            {
                VisibleTracks.Add(track);
            }
        }

        /// <summary>
        /// Часовые пояса для показа времени: местный и пояса камер дорожек.
        /// </summary>
        private void UpdateTimeZones()
        {
            List<TimeZoneInfo> timeZones = new List<TimeZoneInfo> { TimeZoneInfo.Local };
            if (_timeZoneSettingsProvider != null)
            {
                timeZones.AddRange(Tracks.Select(t => _timeZoneSettingsProvider.GetCameraTimeZoneOrLocal(t.CameraId)));
            }

            timeZones = timeZones.Where(z => z != null).GroupBy(z => z.Id).Select(g => g.First()).ToList();
            if (SelectedTimeZone != null && timeZones.All(z => z.Id != SelectedTimeZone.Id))
            {
                timeZones.Add(SelectedTimeZone);
            }

            // Выбранный пояс остаётся в списке, чтобы привязанный выбор не сбрасывался.
            foreach (TimeZoneInfo timeZone in TimeZones.Where(z => timeZones.All(t => t.Id != z.Id)).ToList())
            {
                TimeZones.Remove(timeZone);
            }

            foreach (TimeZoneInfo timeZone in timeZones.Where(z => TimeZones.All(t => t.Id != z.Id)))
            {
                TimeZones.Add(timeZone);
            }
        }
    }
}
