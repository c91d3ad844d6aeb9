using System;

namespace Gardalor.Config
{
    [Serializable]
    [GardalorSerializable]
    public class ArchiveServiceSettings
    {
        public bool IsArchiveServiceEnabled { get; set; }
    }
}
