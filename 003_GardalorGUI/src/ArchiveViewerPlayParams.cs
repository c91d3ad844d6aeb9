using System;

namespace Gardalor.GUI
{
    [Serializable]
    [GardalorSerializable]
    public class ArchiveViewerPlayParams
    {
        public DateTime? PlayTime { get; set; }

        public double? PlaySpeed { get; set; }

        public bool AutoStartPlaying { get; set; }

        public Archiving.ArchiveAction PlayingStatus { get; set; }
    }
}
