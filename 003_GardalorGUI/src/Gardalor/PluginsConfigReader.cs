using System.Collections.Generic;
using Gardalor.ClientServer;
using Gardalor.Config;

namespace Gardalor
{
    /// <summary>
    /// Каналы конфигурации, к которой подключен клиент, для модулей.
    /// </summary>
    internal class PluginsConfigReader : IPluginsConfigReader
    {
        public List<SecChannel> GetChannels()
        {
            return ClientManager.Config?.ChannelsConfig.SecChannels ?? new List<SecChannel>();
        }
    }
}
