// Stand-in for the client library's channel configuration reader: the full configs of the
// channels in the served configuration, addressed at the server that serves each channel, with
// their group bindings, and the configuration's root security object.
using System.Collections.Generic;
using System.Linq;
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
            _configs = config.ChannelsConfig.SecChannels.Select(channel =>
            {
                SecServer server = config.GetServer(channel.ServerId);
                var chDef = new ChannelDeviceDef
                {
                    Id = channel.Id,
                    Name = channel.Name,
                    AddressPoint = new AddressPoint(server.ServerNetworkInfo.Ip, server.ServerNetworkInfo.Port)
                };
                chDef.StreamsSettings[StreamTypes.MainStream] = new StreamSettings { IsEnabled = true };
                ChannelBinding binding;
                return new ChannelFullConfig(chDef)
                {
                    Bindings = config.ChannelsBindings.TryGetValue(channel.Id, out binding) ? binding : new ChannelBinding()
                };
            }).ToList();
            RootSecObject = config.ChannelsConfig.RootSecObject;
        }

        public ISecObjectDescription RootSecObject { get; }

        public IEnumerable<ChannelFullConfig> GetAllConfigs()
        {
            return _configs;
        }
    }
}
