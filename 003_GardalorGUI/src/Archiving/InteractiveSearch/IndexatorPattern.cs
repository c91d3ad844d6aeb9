using System;

namespace Gardalor.Archiving.InteractiveSearch
{
    public class IndexatorPattern
    {
        private readonly byte[] _objectIndex;

        public IndexatorPattern(byte[] objectIndex)
        {
            _objectIndex = objectIndex;
        }

        public Guid ChannelId { get; set; }

        public bool IsDrawnManually { get; set; }

        public bool IsStartedCrossCameraPatterns { get; set; }

        public DateTime TimeStamp { get; set; }
    }
}
