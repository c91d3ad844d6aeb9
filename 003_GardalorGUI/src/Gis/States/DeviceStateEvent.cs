using System;

namespace Gardalor.Gis.States
{
    public class DeviceStateEvent : EventArgs
    {
        public Guid ChannelId { get; set; }

        public DeviceState DeviceState { get; set; }
    }
}
