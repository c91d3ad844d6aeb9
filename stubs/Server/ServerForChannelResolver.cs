// Stand-in for the client library's server-for-channel resolver: finds the server that serves a
// channel in the served configuration.
using System;
using Gardalor.Config;
using Gardalor.Config.ConfigProviding;

namespace Server
{
    internal class ServerForChannelResolver : IServerForChannelResolver
    {
        private readonly ServerConfiguration _configuration;

        public ServerForChannelResolver(ServerConfiguration configuration)
        {
            _configuration = configuration;
        }

        public SecServer FindServerByChannel(Guid channelId)
        {
            return _configuration.CommonConfig.GetServerByChannel(channelId);
        }
    }
}
