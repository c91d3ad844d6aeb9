using System;
using System.Linq;
using Gardalor.Archiving;
using Gardalor.Archiving.Sequences;
using Gardalor.Config;

namespace Gardalor.GUI
{
    /// <summary>
    /// Tells the journal whether an event can be previewed: its channel is configured and the channel's archive
    /// covers the event's time.
    /// </summary>
    internal class ViewerPreviewEventHelper
    {
        private readonly IArchiveInfoService _archiveInfoService;
        private readonly ChannelsConfig _channelsConfig;

        public ViewerPreviewEventHelper(IArchiveInfoService archiveInfoService, ChannelsConfig channelsConfig)
        {
            _archiveInfoService = archiveInfoService ?? throw new ArgumentNullException(nameof(archiveInfoService));
            _channelsConfig = channelsConfig;
        }

        public bool DoesPreviewExist(Guid channelId, DateTime dateTime)
        {
            if (_channelsConfig?.GetChannel(channelId) == null)
            {
                return false;
            }

            var timeUtc = dateTime.ToUniversalTime();
            return _archiveInfoService.GetServerInfosAsync().Values
                .Select(server => server.GetChannel(channelId))
                .Any(channel => channel != null
                    && channel.FirstFrameTime.HasValue && channel.FirstFrameTime.Value <= timeUtc
                    && channel.LastFrameTime.HasValue && timeUtc <= channel.LastFrameTime.Value);
        }
    }
}
