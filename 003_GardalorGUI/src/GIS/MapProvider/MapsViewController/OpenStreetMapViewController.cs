/*
 * Controls OpenStreetMap-family maps. It lists the three overlays it supports and, through the
 * adapter, translates between those enum values and GMap.NET providers on the shared map control.
 */
using System.Collections.Generic;
using Gardalor.GUI.Gis.GMapAdapter;
using Gardalor.GUI.Gis.MapProvider;
using GMap.NET.MapProviders;

namespace Gardalor.GUI.GIS.MapProvider.MapsViewController
{
    public sealed class OpenStreetMapViewController : IMapsViewController
    {
        private readonly IGMapAdapter _gmapAdapter;
        /// <summary>
        /// GetAvailableOverlays returns this list itself, so a caller that edits it changes what
        /// this controller reports.
        /// </summary>
        private readonly List<GlobalOverlays> _availableOverlays = new List<GlobalOverlays>
        {
            GlobalOverlays.OpenStreetMap,
            GlobalOverlays.OpenCycleLandscapeMap,
            GlobalOverlays.OpenCycleMap
        };

        public OpenStreetMapViewController(IGMapAdapter gmapAdapter)
        {
            this._gmapAdapter = gmapAdapter;
        }

        public List<GlobalOverlays> GetAvailableOverlays()
        {
            return _availableOverlays;
        }

        /// <summary>
        /// Compares the control's current provider with each known one in turn. A provider that
        /// matches none of them is reported as OpenCycleLandscapeMap.
        /// </summary>
        public GlobalOverlays GetGlobalOverlay()
        {
            var mapProvider = _gmapAdapter.GMapControl.MapProvider;

            if (mapProvider.Equals(GMapProviders.OpenStreetMap))
            {
                return GlobalOverlays.OpenStreetMap;
            }
            else if (mapProvider.Equals(GMapProviders.OpenCycleLandscapeMap))
            {
                return GlobalOverlays.OpenCycleLandscapeMap;
            }
            else if (mapProvider.Equals(GMapProviders.OpenCycleMap))
            {
                return GlobalOverlays.OpenCycleMap;
            }
            else
            {
                return GlobalOverlays.OpenCycleLandscapeMap;
            }
        }

        public void SetGlobalOverlay(GlobalOverlays globalOverlay)
        {
            switch (globalOverlay)
            {
                case GlobalOverlays.OpenStreetMap:
                    _gmapAdapter.SetMapProvider(GMapProviders.OpenStreetMap);
                    break;

                case GlobalOverlays.OpenCycleLandscapeMap:
                    _gmapAdapter.SetMapProvider(GMapProviders.OpenCycleLandscapeMap);
                    break;

                case GlobalOverlays.OpenCycleMap:
                    _gmapAdapter.SetMapProvider(GMapProviders.OpenCycleMap);
                    break;

                // Any overlay outside the three supported ones falls back to the OpenStreetMap
                // provider instance.
                default:
                    _gmapAdapter.SetMapProvider(OpenStreetMapProvider.Instance);
                    break;
            }
        }
    }
}
