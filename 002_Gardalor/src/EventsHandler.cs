using System;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor
{
    public delegate void EventsHandler(Guid channelId, RawEvent rawEvent, bool isAlarm);
}
