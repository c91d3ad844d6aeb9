using System;

namespace Gardalor.GUI.ArchiveEpisodes
{
    public class ArchiveEpisode
    {
        public Guid CameraId { get; set; }

        public DateTime StartTimeUtc { get; set; }

        public DateTime EndTimeUtc { get; set; }
    }
}
