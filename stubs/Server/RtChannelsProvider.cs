// Stand-in for the client library's real-time channels: one channel object per configured
// channel, whose stream states the device events of the stand-in set; live frames only for the
// channels whose configuration names a file of frames. Output switch commands set the channel's
// output levels, which the stand-in keeps.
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
        private readonly Dictionary<Tuple<Guid, int>, int> _outputLevels = new Dictionary<Tuple<Guid, int>, int>();

        public RtChannelsProvider(IChannelsConfigReader channelsConfigReader, ServerConfiguration configuration)
        {
            _channels = channelsConfigReader.GetAllConfigs().ToDictionary(config => config.ChDef.Id, config => new RealTimeCameraChannel(config.ChDef));
            foreach (RealTimeCameraChannel channel in _channels.Values)
            {
                Guid channelId = channel.ChDef.Id;
                channel.CommandSink = command => ApplyCommand(channelId, command);
            }

            foreach (KeyValuePair<Guid, string> framesFile in configuration.FramesFiles)
            {
                if (_channels.TryGetValue(framesFile.Key, out RealTimeCameraChannel channel))
                {
                    channel.RawFramesProvider = new FileFramesProvider(framesFile.Value, configuration.FramesPerSecond[framesFile.Key]);
                }
            }
        }

        public bool IsRealTimeCameraChannelExist(Guid channelId)
        {
            return _channels.ContainsKey(channelId);
        }

        public int? GetOutputLevel(Guid channelId, int portId)
        {
            lock (_outputLevels)
            {
                return _outputLevels.TryGetValue(Tuple.Create(channelId, portId), out int level) ? level : (int?)null;
            }
        }

        private void ApplyCommand(Guid channelId, RawCameraCommand command)
        {
            if (command is RawSetOutputIOCommand setOutput)
            {
                lock (_outputLevels)
                {
                    _outputLevels[Tuple.Create(channelId, setOutput.PortID)] = setOutput.Value;
                }
            }
        }

        public RealTimeCameraChannel GetRealTimeCameraChannel(Guid channelId)
        {
            _channels.TryGetValue(channelId, out RealTimeCameraChannel channel);
            return channel;
        }
    }
}
