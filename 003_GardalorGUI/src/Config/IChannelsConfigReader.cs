using System.Collections.Generic;

namespace Gardalor.Config
{
    public interface IChannelsConfigReader
    {
        IEnumerable<ChannelFullConfig> GetAllConfigs();
    }
}
