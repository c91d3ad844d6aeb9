using System;

namespace Gardalor.Gis
{
    [Serializable]
    public class IoObject : GisObject
    {
        public Guid ChannelId { get; set; }

        public int IoNumber { get; set; }

        public IoType IoType { get; set; }

        public string Name { get; set; }
    }
}
