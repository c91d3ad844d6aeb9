using System;
using GUISDK;

namespace Gardalor.GUI
{
    internal class UnifiedLogListViewItem : IScrollableListViewItem
    {
        public UnifiedLogListViewItem(Guid channelId, string channelName, DateTime dateTime, Guid eventTypeId, string eventName, bool isAlarm)
        {
            ChannelId = channelId;
            ChannelName = channelName;
            DateTime = dateTime;
            EventTypeId = eventTypeId;
            EventName = eventName;
            IsAlarm = isAlarm;
        }

        public Guid ChannelId { get; }

        public string ChannelName { get; }

        public DateTime DateTime { get; }

        public Guid EventTypeId { get; }

        public string EventName { get; }

        public bool IsAlarm { get; }

        /// <summary>
        /// Канал события архив не пишет, так что кадра события нет.
        /// </summary>
        public bool IsEventWithoutArchive { get; set; }

        /// <summary>
        /// Время архива, на которое указывает метка: время её события.
        /// </summary>
        public DateTime GetTimeForArchiveMark()
        {
            return DateTime;
        }

        public override bool Equals(object obj)
        {
            return obj is UnifiedLogListViewItem other && other.ChannelId == ChannelId && other.DateTime == DateTime
                && other.EventTypeId == EventTypeId;
        }

        public override int GetHashCode()
        {
            return DateTime.GetHashCode() ^ ChannelId.GetHashCode();
        }

        public int CompareTo(object obj)
        {
            var other = obj as IScrollableListViewItem;
            return other == null ? -1 : other.DateTime.CompareTo(DateTime);
        }
    }
}
