using System;

namespace Gardalor.Archiving.InteractiveSearch
{
    public class IndexatorPattern
    {
        public IndexatorPattern(byte[] objectIndex)
        {
            ObjectIndex = objectIndex;
        }

        public byte[] ObjectIndex { get; }

        public Guid ChannelId { get; set; }

        public bool IsDrawnManually { get; set; }

        public bool IsStartedCrossCameraPatterns { get; set; }

        public DateTime TimeStamp { get; set; }
    }
}
