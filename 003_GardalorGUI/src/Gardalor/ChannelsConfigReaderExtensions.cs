using System;
using System.Linq;
using Gardalor.Config;

namespace Gardalor
{
    public static class ChannelsConfigReaderExtensions
    {
        public static ChannelFullConfig FindChannelConfig(this IChannelsConfigReader reader, Guid channelId)
        {
            return reader.GetAllConfigs().FirstOrDefault(config => config.ChDef.Id == channelId);
        }
    }
}
