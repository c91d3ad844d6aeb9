using System;
using Gardalor.RealTimeFrameProviding.Statistics;

namespace Gardalor.GUI
{
    internal class CameraStreamSizeInfo
    {
        public StreamSizeStatistic CachedStreamSize { get; set; }

        public DateTime Timestamp { get; set; }
    }
}
