using System;

namespace Gardalor.Gis.States
{
    public class IoStateEvent : EventArgs
    {
        public Guid ChannelId { get; set; }

        public IoState IoState { get; set; }
    }
}
