using System.Collections.Generic;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.Services;

namespace Gardalor
{
    /// <summary>
    /// Каналы конфигурации, к которой подключен клиент, для модулей.
    /// </summary>
    internal class PluginsConfigReader : IPluginsConfigReader
    {
        private readonly ICommonConfigReader _commonConfigReader;

        public PluginsConfigReader()
        {
        }

        public PluginsConfigReader(ICommonConfigReader commonConfigReader, ISystemInfoProvider systemInfoProvider)
        {
            _commonConfigReader = commonConfigReader;
        }

        public List<SecChannel> GetChannels()
        {
            if (_commonConfigReader != null)
            {
                return _commonConfigReader.ConfigExists ? _commonConfigReader.GetCommonConfig().ChannelsConfig.SecChannels : new List<SecChannel>();
            }
            return ClientManager.Config?.ChannelsConfig.SecChannels ?? new List<SecChannel>();
        }
    }
}
