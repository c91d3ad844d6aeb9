using System;
using GUISDK;
using Gardalor.Archiving;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.GUI
{
    internal class UnifiedLogHelper : IDisposable
    {
        private readonly Action<UnifiedLogListViewItem> _openEventInFullScreen;
        private readonly IChannelsProvider _channelsProvider;
        private readonly ICommonConfigReader _commonConfigReader;
        private readonly IArchiveEventsReader _archiveEventsReader;
        private readonly ICloseableContent _closeableContent;
        private readonly CloudUserConnectionInformationProvider _cloudUserConnectionInformationProvider;
        private readonly IUserTimeZoneSettingsProvider _timeZoneSettingsProvider;

        public UnifiedLogHelper(Action<UnifiedLogListViewItem> openEventInFullScreen, IChannelsProvider channelsProvider,
            ICommonConfigReader commonConfigReader, IArchiveEventsReader archiveEventsReader, ICloseableContent closeableContent,
            CloudUserConnectionInformationProvider cloudUserConnectionInformationProvider, IUserTimeZoneSettingsProvider timeZoneSettingsProvider)
        {
            _openEventInFullScreen = openEventInFullScreen;
            _channelsProvider = channelsProvider;
            _commonConfigReader = commonConfigReader ?? throw new ArgumentNullException(nameof(commonConfigReader));
            _archiveEventsReader = archiveEventsReader ?? throw new ArgumentNullException(nameof(archiveEventsReader));
            _closeableContent = closeableContent;
            _cloudUserConnectionInformationProvider = cloudUserConnectionInformationProvider;
            _timeZoneSettingsProvider = timeZoneSettingsProvider;
        }

        public UnifiedLogListViewItem GetUnifiedLogItem(IArchiveEventWithInitiator archiveEvent)
        {
            var channel = _commonConfigReader.ConfigExists
                ? _commonConfigReader.GetCommonConfig().ChannelsConfig?.GetChannel(archiveEvent.ChannelId)
                : null;
            var rawEvent = archiveEvent.RawEvent;
            return new UnifiedLogListViewItem(archiveEvent.ChannelId, channel?.Name ?? string.Empty,
                rawEvent.EventTime.ToLocalTime(), rawEvent.GetType().GUID, rawEvent.GetType().Name, archiveEvent.IsAlarm);
        }

        public UnifiedLogListViewItem GetUnifiedLogItem(CoreEvent coreEvent)
        {
            var channel = _commonConfigReader.ConfigExists
                ? _commonConfigReader.GetCommonConfig().ChannelsConfig?.GetChannel(coreEvent.ChannelId)
                : null;
            var eventType = GetEventType(coreEvent);
            var eventTime = coreEvent.RawEvent?.EventTime ?? coreEvent.Time;
            return new UnifiedLogListViewItem(coreEvent.ChannelId, channel?.Name ?? string.Empty,
                eventTime.ToLocalTime(), eventType.GUID, eventType.Name, coreEvent.Category == EventCategories.AlarmingState);
        }

        /// <summary>
        /// Whether a live event passes the journal's filters: a channel event of a selected channel (a system
        /// event has no channel), of a selected category and event type, joined as the search joins them.
        /// </summary>
        public bool IsCorrectEventForRealTime(UnifiedLogEventsSearchParams searchParams, CoreEvent coreEvent)
        {
            if (searchParams == null || coreEvent == null)
            {
                return false;
            }

            if (coreEvent.RawEvent != null && !IsSelected(searchParams.SelectedChannels, coreEvent.ChannelId))
            {
                return false;
            }

            var categorySelected = IsSelected(searchParams.SelectedCategories, coreEvent.Category);
            var typeSelected = IsSelected(searchParams.SelectedEventTypes, GetEventType(coreEvent).GUID);
            return searchParams.TypeAndCategoryComparisonType == ComparisonType.Or
                ? categorySelected || typeSelected
                : categorySelected && typeSelected;
        }

        private static Type GetEventType(CoreEvent coreEvent)
        {
            return coreEvent.RawEvent != null ? coreEvent.RawEvent.GetType() : coreEvent.SystemEvent.GetType();
        }

        private static bool IsSelected<T>(SelectedItems<T> selectedItems, T item)
        {
            return selectedItems.All || selectedItems.Items.Contains(item);
        }

        public void Dispose()
        {
        }
    }
}
