using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GUISDK.Helpers;

namespace Gardalor.GUI.Timeline
{
    /// <summary>
    /// Панель ТАЛ: дорожки каналов сетки архива с фрагментами записи в видимом интервале времени.
    /// </summary>
    internal class TimelinePanelVm : BaseViewModel
    {
        public TimelinePanelVm()
        {
            var nowUtc = DateTime.UtcNow;
            StartUtcTime = nowUtc.AddHours(-1);
            EndUtcTime = nowUtc;
        }

        /// <summary>
        /// Видимый интервал изменился.
        /// </summary>
        public event EventHandler<ChangedIntervalEventArgs> TimeRangeChanged;

        public ObservableCollection<TimelineTrackVm> Tracks { get; } = new ObservableCollection<TimelineTrackVm>();

        public DateTime StartUtcTime { get; private set; }

        public DateTime EndUtcTime { get; private set; }

        public TimelineTrackVm SelectedTrack
        {
            get => NotifyPropertyGet(() => SelectedTrack);
            set => NotifyPropertySet(() => SelectedTrack, value);
        }

        public void SetTimeRange(DateTime startUtcTime, DateTime endUtcTime)
        {
            if (startUtcTime == StartUtcTime && endUtcTime == EndUtcTime)
            {
                return;
            }

            StartUtcTime = startUtcTime;
            EndUtcTime = endUtcTime;
            foreach (TimelineTrackVm track in Tracks)
            {
                track.SetTimeRange(startUtcTime, endUtcTime);
            }

            TimeRangeChanged?.Invoke(this, new ChangedIntervalEventArgs(startUtcTime, endUtcTime));
        }

        /// <summary>
        /// Дорожки каналов по местам в сетке получают их фрагменты; дорожки других каналов убираются.
        /// </summary>
        public void SetFragments(List<ArchiveGridChannelWithFragments> channelsWithFragments)
        {
            foreach (TimelineTrackVm track in Tracks.Where(t => channelsWithFragments.All(c => c.ChannelId != t.CameraId || c.PlaceIndex != t.PlaceIndex)).ToList())
            {
                if (ReferenceEquals(SelectedTrack, track))
                {
                    SelectedTrack = null;
                }

                Tracks.Remove(track);
            }

            foreach (ArchiveGridChannelWithFragments channel in channelsWithFragments.OrderBy(c => c.PlaceIndex))
            {
                TimelineTrackVm track = Tracks.FirstOrDefault(t => t.CameraId == channel.ChannelId && t.PlaceIndex == channel.PlaceIndex);
                if (track == null)
                {
                    track = new TimelineTrackVm(channel.ChannelId, channel.ChannelName, channel.PlaceIndex, StartUtcTime, EndUtcTime);
                    Tracks.Insert(Tracks.Count(t => t.PlaceIndex < channel.PlaceIndex), track);
                }

                track.SetFragments(channel.Fragments);
            }
        }

        public void ClearFragments()
        {
            SelectedTrack = null;
            Tracks.Clear();
        }
    }
}
