using System;
using System.Collections.Generic;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.GUI
{
    /// <summary>
    /// Источник кадров архива каналов для просмотра и экспорта.
    /// </summary>
    public interface IArchiveProviderCreator
    {
        /// <summary>
        /// Кадры архива канала за интервал (UTC), по возрастанию времени.
        /// </summary>
        IEnumerable<RawFrame> ReadArchiveFrames(Guid channelId, DateTime fromUtcTime, DateTime toUtcTime);
    }
}
