using System;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.ClientServer
{
    public static class ClientManager
    {
        private static ICommonConfigReader _commonConfigReader;
        private static IRtChannelsProvider _rtChannelsProvider;

        public static CommonConfig Config => _commonConfigReader != null && _commonConfigReader.ConfigExists
            ? _commonConfigReader.GetCommonConfig()
            : null;

        public static void Initialize(ICommonConfigReader commonConfigReader, IRtChannelsProvider rtChannelsProvider)
        {
            _commonConfigReader = commonConfigReader ?? throw new ArgumentNullException(nameof(commonConfigReader));
            _rtChannelsProvider = rtChannelsProvider ?? throw new ArgumentNullException(nameof(rtChannelsProvider));
        }

        public static RealTimeCameraChannel GetClientRealTimeCameraChannel(Guid channelId)
        {
            return _rtChannelsProvider != null && _rtChannelsProvider.IsRealTimeCameraChannelExist(channelId)
                ? _rtChannelsProvider.GetRealTimeCameraChannel(channelId)
                : null;
        }
    }
}
