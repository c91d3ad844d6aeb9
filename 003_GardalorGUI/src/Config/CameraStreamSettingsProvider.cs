using System;
using System.Collections.Generic;
using System.Linq;

namespace Gardalor.Config
{
    /// <summary>
    /// Настройки потоков каналов из их конфигурации: включённые потоки канала служат всем ролям, поворота у потоков нет.
    /// </summary>
    public class CameraStreamSettingsProvider : ICameraStreamSettingsProvider
    {
        private readonly IChannelsConfigReader _channelsConfigReader;

        public CameraStreamSettingsProvider(IChannelsConfigReader channelsConfigReader)
        {
            _channelsConfigReader = channelsConfigReader;
        }

        public List<StreamTypes> GetEnabledStreamTypes(Guid channelId)
        {
            ChannelFullConfig config = _channelsConfigReader.GetAllConfigs().FirstOrDefault(c => c.ChDef.Id == channelId);
            return config?.ChDef.StreamsSettings.Where(s => s.Value.IsEnabled).Select(s => s.Key).ToList() ?? new List<StreamTypes>();
        }

        public StreamTypes GetAnyStreamTypeByRole(Guid channelId, CameraStreamRole role)
        {
            return GetAllStreamTypesByRole(channelId, role).DefaultIfEmpty(StreamTypes.None).First();
        }

        public List<StreamTypes> GetAllStreamTypesByRole(Guid channelId, CameraStreamRole role)
        {
            return GetEnabledStreamTypes(channelId);
        }

        public CameraStreamSettings GetStreamSettings(Guid channelId, StreamTypes streamType)
        {
            return new CameraStreamSettings();
        }
    }
}
