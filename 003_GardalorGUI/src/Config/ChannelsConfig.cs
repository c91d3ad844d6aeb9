using System;
using System.Collections.Generic;

namespace Gardalor.Config
{
    [Serializable]
    [GardalorSerializable]
    public class ChannelsConfig
    {
        public List<SecChannel> SecChannels { get; set; } = new List<SecChannel>();
    }
}
