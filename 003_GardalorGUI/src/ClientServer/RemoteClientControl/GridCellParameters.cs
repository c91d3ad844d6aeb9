using System;

namespace Gardalor.ClientServer.RemoteClientControl
{
    [Serializable]
    [GardalorSerializable]
    public class GridCellParameters
    {
        public int CellIndex { get; set; }

        public Guid ChannelId { get; set; }

        public bool IsArchive { get; set; }

        public DateTime? ArchiveStartTime { get; set; }

        public double? ArchivePlaySpeed { get; set; }
    }
}
