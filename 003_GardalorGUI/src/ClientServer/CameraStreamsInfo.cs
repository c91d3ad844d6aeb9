using System;
using System.Collections.Generic;
using Gardalor.RealTimeFrameProviding;
using Gardalor.RealTimeFrameProviding.Statistics;

namespace Gardalor.ClientServer
{
    public class CameraStreamsInfo
    {
        private readonly Dictionary<ChannelStreamTypes, StreamSizeStatistic> _streamSizes;

        public CameraStreamsInfo(Guid channelId, Dictionary<ChannelStreamTypes, StreamSizeStatistic> streamSizes)
        {
            ChannelId = channelId;
            _streamSizes = streamSizes ?? new Dictionary<ChannelStreamTypes, StreamSizeStatistic>();
        }

        public Guid ChannelId { get; }

        public StreamSizeStatistic GetStreamSize(ChannelStreamTypes streamType)
        {
            return _streamSizes.TryGetValue(streamType, out var size) ? size : new StreamSizeStatistic();
        }
    }
}
