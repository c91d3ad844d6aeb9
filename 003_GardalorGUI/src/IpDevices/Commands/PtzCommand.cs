using System;

namespace Gardalor.IpDevices.Commands
{
    [Serializable]
    public abstract class PtzCommand
    {
        public PtzPriorityLevel PtzPriorityLevel { get; set; }

        public Guid PtzPriorityToken { get; set; }

        public Guid ChannelId { get; set; }
    }
}
