using System.Collections.Generic;

namespace Gardalor.Config
{
    public interface IChannelsConfigReader
    {
        ISecObjectDescription RootSecObject { get; }

        IEnumerable<SecChannel> SecChannels { get; }

        IEnumerable<ChannelFullConfig> GetAllConfigs();
    }
}
