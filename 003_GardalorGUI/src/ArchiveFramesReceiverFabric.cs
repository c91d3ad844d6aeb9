using System;
using System.Collections.Generic;
using Gardalor;
using Gardalor.RealTimeFrameProviding;

public abstract class ArchiveFramesReceiverFabric : IArchiveFramesReceiverFabric
{
    public abstract IEnumerable<RawFrame> ReadArchiveFrames(Guid channelId, DateTime fromUtcTime, DateTime toUtcTime);
}
