using System.Collections.Generic;

namespace Gardalor.GUI.Gis.Display
{
    public sealed class DisplayResult
    {
        public List<OverlayItemModel> ObjectsToCreate { get; set; } = new List<OverlayItemModel>();

        public List<OverlayItemModel> ObjectsToDelete { get; set; } = new List<OverlayItemModel>();
    }
}
