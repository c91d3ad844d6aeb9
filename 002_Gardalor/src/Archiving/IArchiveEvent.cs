using System;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.Archiving
{
    public interface IArchiveEvent
    {
        RawEvent RawEvent { get; }

        Guid ChannelId { get; }

        bool IsAlarm { get; }
    }
}
