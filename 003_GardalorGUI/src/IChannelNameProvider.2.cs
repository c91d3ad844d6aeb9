using System;

namespace Gardalor.GUI
{
    public interface IChannelNameProvider
    {
        string GetChannelNameById(Guid channelId);
    }
}
