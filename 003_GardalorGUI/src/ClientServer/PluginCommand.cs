using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer
{
    public sealed class PluginCommand
    {
        public PluginCommand(Guid pluginId, List<Guid> channelIds, byte[] data)
        {
            PluginId = pluginId;
            ChannelIds = channelIds;
            Data = data;
        }

        public Guid PluginId { get; }

        public List<Guid> ChannelIds { get; }

        public byte[] Data { get; }
    }
}
