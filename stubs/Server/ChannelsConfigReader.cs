// Stand-in for the client library's channel configuration reader: the full configs of the
// channels in the served configuration, addressed at the server that serves each channel, with
// their group bindings, and the configuration's root security object.
using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;

namespace Server
{
    internal class ChannelsConfigReader : IChannelsConfigReader
    {
        private readonly List<ChannelFullConfig> _configs;

        public ChannelsConfigReader(ServerConfiguration configuration)
        {
            CommonConfig config = configuration.CommonConfig;
            _configs = Gardalor.Config.ChannelsConfigReader.GetAllConfigs(config);
            RootSecObject = config.ChannelsConfig.RootSecObject;
            SecChannels = config.ChannelsConfig.SecChannels;
        }

        public IEnumerable<SecChannel> SecChannels { get; }

        public ISecObjectDescription RootSecObject { get; }

        public IEnumerable<ChannelFullConfig> GetAllConfigs()
        {
            return _configs;
        }
    }
}
