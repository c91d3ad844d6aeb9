using System;
using System.Collections.Generic;

namespace Gardalor.Gis
{
    [Serializable]
    public class GisOverlay
    {
        public Guid Id { get; set; } = Guid.NewGuid();

        public string Name { get; set; }

        public List<GisOverlay> Overlays { get; set; } = new List<GisOverlay>();
    }
}
