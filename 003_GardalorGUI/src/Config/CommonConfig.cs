using System;
using System.Collections.Generic;

namespace Gardalor.Config
{
    [Serializable]
    [GardalorSerializable]
    public class CommonConfig
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public int ServersCount { get; set; }

        public ChannelsConfig ChannelsConfig { get; private set; } = new ChannelsConfig();

        public List<SecMap> SecMaps { get; set; } = new List<SecMap>();

        public ArchiveServiceSettings ArchiveServiceSettings { get; set; } = new ArchiveServiceSettings();

        public Dictionary<Guid, ChannelBinding> ChannelsBindings { get; set; } = new Dictionary<Guid, ChannelBinding>();

        public void SetChannelsConfig(ChannelsConfig channelsConfig)
        {
            ChannelsConfig = channelsConfig ?? throw new ArgumentNullException(nameof(channelsConfig));
        }
    }
}
