using System;

namespace Gardalor.Gis.Primitives.Serializable
{
    [Serializable]
    public class GisConfig
    {
        public GisPlan GisPlan { get; set; } = new GisPlan();

        public GisMapProvider GisMapProvider { get; set; }
    }
}
