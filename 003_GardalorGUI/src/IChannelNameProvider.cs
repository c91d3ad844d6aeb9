/*
 * Looks up a channel's display name by id in a ChannelsConfig given at construction, which must
 * not be null.
 */
using System;
using Gardalor.Config;

namespace Gardalor.GUI
{
    public interface IChannelNameProvider
    {
        string GetChannelNameById(Guid channelId);
    }

    class ChannelNameProvider : IChannelNameProvider
    {
        private readonly ChannelsConfig _channelsConfig;

        public ChannelNameProvider(ChannelsConfig channelsConfig)
        {
            if (channelsConfig == null)
            {
                throw new ArgumentNullException("channelsConfig");
            }

            this._channelsConfig = channelsConfig;
        }

        public string GetChannelNameById(Guid channelId)
        {
            var channel = _channelsConfig.GetChannel(channelId);
            if (channel != null)
            {
                return channel.Name;
            }

            // Unknown ids give an empty string rather than null, so callers can display the result
            // directly.
            return string.Empty;
        }
    }
}
