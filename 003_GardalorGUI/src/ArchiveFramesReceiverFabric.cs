using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor;
using Gardalor.RealTimeFrameProviding;

public class ArchiveFramesReceiverFabric : IArchiveFramesReceiverFabric
{
    /// <summary>
    /// Без соединения с сервером архива кадров нет; приемник сервера (в заглушке - ArchiveFramesReader) их читает.
    /// </summary>
    public virtual IEnumerable<RawFrame> ReadArchiveFrames(Guid channelId, DateTime fromUtcTime, DateTime toUtcTime)
    {
        return Enumerable.Empty<RawFrame>();
    }
}
