using System.Collections.Generic;
using Gardalor.GUI.Gis.MapProvider;

namespace Gardalor.GUI.GIS.MapProvider.MapsViewController
{
    public interface IMapsViewController
    {
        List<GlobalOverlays> GetAvailableOverlays();

        GlobalOverlays GetGlobalOverlay();

        void SetGlobalOverlay(GlobalOverlays globalOverlay);
    }
}
