using System;
using System.Collections.Generic;
using Gardalor.Network;

namespace Gardalor.Config
{
    [Serializable]
    [GardalorSerializable]
    public class CommonConfig
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public int ServersCount { get; set; }

        public string IP { get; set; }

        public int SecondaryPort { get; set; }

        public NetworkProtocol ProtocolType { get; set; }

        public ChannelsConfig ChannelsConfig { get; private set; } = new ChannelsConfig();

        public List<SecMap> SecMaps { get; set; } = new List<SecMap>();

        public ArchiveServiceSettings ArchiveServiceSettings { get; set; } = new ArchiveServiceSettings();

        public Dictionary<Guid, ChannelBinding> ChannelsBindings { get; set; } = new Dictionary<Guid, ChannelBinding>();

        public NetworkProtocol GetProtocolType()
        {
            return ProtocolType;
        }

        public void SetChannelsConfig(ChannelsConfig channelsConfig)
        {
            ChannelsConfig = channelsConfig ?? throw new ArgumentNullException(nameof(channelsConfig));
        }
    }
}
