using System;

namespace Gardalor.Gis
{
    [Serializable]
    public abstract class GisObject
    {
        public Guid Id { get; set; } = Guid.NewGuid();

        public WorldPoint WorldPosition { get; set; }
    }
}
