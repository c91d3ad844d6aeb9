using System;

namespace Gardalor.RealTimeFrameProviding
{
    public class CoreEventModel : EventArgs
    {
        public CoreEventModel(Guid channelId, SystemEventBase rawEvent)
        {
            ChannelId = channelId;
            RawEvent = rawEvent ?? throw new ArgumentNullException(nameof(rawEvent));
        }

        public Guid ChannelId { get; }

        public SystemEventBase RawEvent { get; }

        public Type GetTypeOfIEvent()
        {
            return RawEvent.GetType();
        }
    }
}
