using System;
using GUISDK;
using Gardalor.Archiving;
using Gardalor.Config;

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

        public void Dispose()
        {
        }
    }
}
