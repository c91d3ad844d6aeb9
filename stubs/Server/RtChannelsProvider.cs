// Stand-in for the client library's real-time channels: one channel object per configured
// channel, whose stream states the device events of the stand-in set; live frames only for the
// channels whose configuration names a file of frames, live sound for those that name a sound file.
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;

namespace Server
{
    internal class RtChannelsProvider : IRtChannelsProvider, IRtChannelsController
    {
        private readonly Dictionary<Guid, RealTimeCameraChannel> _channels;

        public RtChannelsProvider(IChannelsConfigReader channelsConfigReader, ServerConfiguration configuration)
        {
            _channels = channelsConfigReader.GetAllConfigs().ToDictionary(config => config.ChDef.Id, config => new RealTimeCameraChannel(config.ChDef));
            foreach (KeyValuePair<Guid, string> framesFile in configuration.FramesFiles)
            {
                if (_channels.TryGetValue(framesFile.Key, out RealTimeCameraChannel channel))
                {
                    channel.RawFramesProvider = new FileFramesProvider(framesFile.Value, configuration.FramesPerSecond[framesFile.Key]);
                }
            }
            foreach (KeyValuePair<Guid, string> soundFile in configuration.SoundFiles)
            {
                if (_channels.TryGetValue(soundFile.Key, out RealTimeCameraChannel channel))
                {
                    channel.RawFramesProvider = new FileSoundFramesProvider(channel.RawFramesProvider, soundFile.Value);
                }
            }
        }

        public bool IsRealTimeCameraChannelExist(Guid channelId)
        {
            return _channels.ContainsKey(channelId);
        }

        public RealTimeCameraChannel GetRealTimeCameraChannel(Guid channelId)
        {
            _channels.TryGetValue(channelId, out RealTimeCameraChannel channel);
            return channel;
        }
    }
}
