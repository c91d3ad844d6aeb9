using System.Collections.Generic;

namespace Gardalor.Config
{
    public interface IChannelsConfigReader
    {
        ISecObjectDescription RootSecObject { get; }

        IEnumerable<ChannelFullConfig> GetAllConfigs();

        IEnumerable<SecChannel> SecChannels { get; }
    }
}
