using System;
using System.Collections.Generic;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor
{
    public interface IArchiveFramesReceiverFabric
    {
        IEnumerable<RawFrame> ReadArchiveFrames(Guid channelId, DateTime fromUtcTime, DateTime toUtcTime);
    }
}
