using System;
using Gardalor.Archiving;

namespace Gardalor.RealTimeFrameProviding
{
    [Serializable]
    [GardalorSerializable]
    public class ArchiveMarkEvent : RawEvent
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string Info { get; set; }

        public string UserName { get; set; }

        public ArchiveMarkCategory Category { get; set; }

        public ArchiveMarkPriority Priority { get; set; }
    }
}
