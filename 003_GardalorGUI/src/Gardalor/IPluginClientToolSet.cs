using System;
using System.Collections.Generic;

namespace Gardalor
{
    public interface IPluginClientToolSet
    {
        IPluginsConfigReader ConfigReader { get; }

        Dictionary<Guid, object> SendChannelsCommand(Guid pluginId, List<Guid> channelsIds, object cmdObj);
    }
}
