using System;
using System.Collections.Generic;

namespace Gardalor.Archiving
{
    public class ArchiveServerInfo
    {
        public Guid ServerId { get; set; }

        public Dictionary<Guid, ArchiveChannelInfo> Channels { get; } = new Dictionary<Guid, ArchiveChannelInfo>();

        public ArchiveChannelInfo GetChannel(Guid channelId)
        {
            return Channels.TryGetValue(channelId, out var channel) ? channel : null;
        }
    }
}
