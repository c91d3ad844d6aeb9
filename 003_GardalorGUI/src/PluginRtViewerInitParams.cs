using System.Linq;
using Gardalor.Config;

namespace Gardalor.GUI
{
    /// <summary>
    /// Параметры инициализации просмотрщика живого видео, созданного для плагина: имя канала из конфигурации.
    /// </summary>
    public class PluginRtViewerInitParams : RtViewerInitParams
    {
        private readonly IChannelsConfigReader _channelsConfigReader;

        public PluginRtViewerInitParams(IChannelsConfigReader channelsConfigReader, ITimeZoneSettingsProvider timeZoneSettingsProvider)
            : base(timeZoneSettingsProvider)
        {
            _channelsConfigReader = channelsConfigReader;
        }

        public override string ChannelName => _channelsConfigReader.SecChannels.FirstOrDefault(channel => channel.Id == ChannelId)?.Name;
    }
}
