using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Config.ConfigProviding;

namespace Gardalor.Config
{
    public class ChannelsConfigReader : IChannelsConfigReader, IServerForChannelResolver
    {
        private readonly ICommonConfigReader _commonConfigReader;

        public ChannelsConfigReader(ICommonConfigReader commonConfigReader)
        {
            _commonConfigReader = commonConfigReader ?? throw new ArgumentNullException(nameof(commonConfigReader));
        }

        public ISecObjectDescription RootSecObject => _commonConfigReader.ConfigExists
            ? _commonConfigReader.GetCommonConfig().ChannelsConfig.RootSecObject
            : null;

        public IEnumerable<SecChannel> SecChannels => _commonConfigReader.ConfigExists
            ? _commonConfigReader.GetCommonConfig().ChannelsConfig.SecChannels
            : Enumerable.Empty<SecChannel>();

        public SecServer FindServerByChannel(Guid channelId)
        {
            return _commonConfigReader.ConfigExists ? _commonConfigReader.GetCommonConfig().GetServerByChannel(channelId) : null;
        }

        public IEnumerable<ChannelFullConfig> GetAllConfigs()
        {
            if (!_commonConfigReader.ConfigExists)
            {
                return Enumerable.Empty<ChannelFullConfig>();
            }

            return GetAllConfigs(_commonConfigReader.GetCommonConfig());
        }

        internal static List<ChannelFullConfig> GetAllConfigs(CommonConfig config)
        {
            return config.ChannelsConfig.SecChannels.Select(channel =>
            {
                var server = config.GetServer(channel.ServerId);
                var chDef = new ChannelDeviceDef
                {
                    Id = channel.Id,
                    Name = channel.Name,
                    AddressPoint = server == null ? null : new AddressPoint(server.ServerNetworkInfo.Ip, server.ServerNetworkInfo.Port),
                    IsUseDeviceArchive = channel.IsUseDeviceArchive,
                    DevTypeId = channel.DevTypeId,
                    AttachedAnalysts = new List<Guid>(channel.AttachedAnalysts)
                };
                chDef.StreamsSettings[StreamTypes.MainStream] = new StreamSettings { IsEnabled = true };
                ChannelBinding binding;
                return new ChannelFullConfig(chDef)
                {
                    Bindings = config.ChannelsBindings.TryGetValue(channel.Id, out binding) ? binding : new ChannelBinding()
                };
            }).ToList();
        }
    }
}
