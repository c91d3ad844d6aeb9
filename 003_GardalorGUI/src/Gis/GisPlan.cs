using System;
using System.Collections.Generic;

namespace Gardalor.Gis
{
    [Serializable]
    public class GisPlan
    {
        public List<GisObject> Objects { get; set; } = new List<GisObject>();
    }
}
