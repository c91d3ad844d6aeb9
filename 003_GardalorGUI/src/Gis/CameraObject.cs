using System;

namespace Gardalor.Gis
{
    [Serializable]
    public class CameraObject : GisObject
    {
        public Guid ChannelId { get; set; }
    }
}
