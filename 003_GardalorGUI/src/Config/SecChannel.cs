using System;

namespace Gardalor.Config
{
    [Serializable]
    [GardalorSerializable]
    public class SecChannel
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public bool ArchiveEnabled { get; set; }

        public bool IsUseDeviceArchive { get; set; }

        public Guid ServerId { get; set; }
    }
}
