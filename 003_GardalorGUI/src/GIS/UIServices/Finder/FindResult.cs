/*
 * Reports a search outcome: whether a match was found, the matched model, and grouping details
 * with a zoom value.
 */
using Gardalor.GUI.Gis.UIObjects;

namespace Gardalor.GUI.Gis.UIServices.Finder
{
    public sealed class FindResult
    {
        public bool IsFounded { get; set; }

        public BaseObjectModel BaseObjectModel { get; set; }

        public bool IsObjectGroupped { get; set; }

        public double ParentGrouppedObjectZoom { get; set; }
    }
}
