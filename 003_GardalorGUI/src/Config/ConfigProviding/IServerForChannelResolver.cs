using System;

namespace Gardalor.Config.ConfigProviding
{
    public interface IServerForChannelResolver
    {
        SecServer FindServerByChannel(Guid channelId);
    }
}
