/*
 * Maps the Google-related GlobalOverlays values onto GMap.NET providers, and back, for the map
 * control behind IGMapAdapter. Reading inspects the control's current provider, and writing passes
 * a provider to the adapter. Anything it does not recognise falls back to the plain Google map in
 * both directions.
 */
using System.Collections.Generic;
using Gardalor.GUI.Gis.GMapAdapter;
using Gardalor.GUI.Gis.MapProvider;
using GMap.NET.MapProviders;

namespace Gardalor.GUI.GIS.MapProvider.MapsViewController
{
    class GoogleMapViewController : IMapsViewController
    {
        private readonly IGMapAdapter _gMapAdapter;
        private readonly List<GlobalOverlays> _availableOverlays = new List<GlobalOverlays>
        {
            GlobalOverlays.GoogleMap,
            GlobalOverlays.GoogleHybridMap
        };

        public GoogleMapViewController(IGMapAdapter gMapAdapter)
        {
            _gMapAdapter = gMapAdapter;
        }

        public List<GlobalOverlays> GetAvailableOverlays()
        {
            // Returns the internal list itself, so a caller that modifies it also changes what
            // this controller offers later.
            return _availableOverlays;
        }

        public GlobalOverlays GetGlobalOverlay()
        {
            var currentMap = _gMapAdapter.GMapControl.MapProvider;
            // Compares with Equals against the GMapProviders instances. Any other provider on the
            // control, such as one set elsewhere, is reported as GoogleMap.
            if (currentMap.Equals(GMapProviders.GoogleMap))
            {
                return GlobalOverlays.GoogleMap;
            }
            else if(currentMap.Equals(GMapProviders.GoogleHybridMap))
            {
                return GlobalOverlays.GoogleHybridMap;
            }
            return GlobalOverlays.GoogleMap;
        }

        public void SetGlobalOverlay(GlobalOverlays globalOverlay)
        {
            switch (globalOverlay)
            {
                case GlobalOverlays.GoogleMap:
                    _gMapAdapter.SetMapProvider(GMapProviders.GoogleMap);
                    break;

                case GlobalOverlays.GoogleHybridMap:
                    _gMapAdapter.SetMapProvider(GMapProviders.GoogleHybridMap);
                    break;

                default:
                    _gMapAdapter.SetMapProvider(GMapProviders.GoogleMap);
                    break;
            }
        }
    }
}
