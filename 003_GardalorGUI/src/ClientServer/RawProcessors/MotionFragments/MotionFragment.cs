using System;

namespace Gardalor.ClientServer.RawProcessors.MotionFragments
{
    public class MotionFragment
    {
        public Guid ChannelId { get; set; }

        public DateTime StartTimeUtc { get; set; }

        public DateTime EndTimeUtc { get; set; }
    }
}
