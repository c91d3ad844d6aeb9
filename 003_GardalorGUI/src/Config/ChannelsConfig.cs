using System;
using System.Collections.Generic;
using System.Linq;

namespace Gardalor.Config
{
    [Serializable]
    [GardalorSerializable]
    public class ChannelsConfig
    {
        public List<SecChannel> SecChannels { get; set; } = new List<SecChannel>();

        public SecObject RootSecObject { get; set; } = new SecObject();

        public SecChannel GetChannel(Guid channelId)
        {
            return SecChannels.FirstOrDefault(channel => channel.Id == channelId);
        }
    }
}
