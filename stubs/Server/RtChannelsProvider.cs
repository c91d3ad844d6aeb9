// Stand-in for the client library's real-time channels: one channel object per configured
// channel, whose stream states the device events of the stand-in set.
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;

namespace Server
{
    internal class RtChannelsProvider : IRtChannelsProvider, IRtChannelsController
    {
        private readonly Dictionary<Guid, RealTimeCameraChannel> _channels;

        public RtChannelsProvider(IChannelsConfigReader channelsConfigReader)
        {
            _channels = channelsConfigReader.GetAllConfigs().ToDictionary(config => config.ChDef.Id, config => new RealTimeCameraChannel(config.ChDef));
        }

        public bool IsRealTimeCameraChannelExist(Guid channelId)
        {
            return _channels.ContainsKey(channelId);
        }

        public RealTimeCameraChannel GetRealTimeCameraChannel(Guid channelId)
        {
            _channels.TryGetValue(channelId, out RealTimeCameraChannel channel);
            return channel;
        }
    }
}
