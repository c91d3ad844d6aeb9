using System.Collections.Generic;
using Gardalor.Config;

namespace Gardalor
{
    public interface IPluginsConfigReader
    {
        List<SecChannel> GetChannels();
    }
}
