using System;
using Gardalor.Archiving;

namespace Gardalor.RealTimeFrameProviding
{
    [Serializable]
    [GardalorSerializable]
    [System.Runtime.InteropServices.Guid("B2785BD2-8D4D-41EC-87AD-BF70E36DEB60")]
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
