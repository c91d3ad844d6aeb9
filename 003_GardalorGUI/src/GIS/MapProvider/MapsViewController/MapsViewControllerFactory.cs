/*
 * Picks the view controller that matches the configured map provider and hands each the same map
 * adapter; any other enum value throws ArgumentOutOfRangeException naming the parameter.
 */
namespace Gardalor.GUI.GIS.MapProvider.MapsViewController
{
    using System;
    using Gardalor.GUI.Gis.GMapAdapter;
    using Gardalor.Gis.Primitives.Serializable;

    public static class MapsViewControllerFactory
    {
        public static IMapsViewController Create(GisMapProvider gisMapProvider, IGMapAdapter gMapAdapter)
        {
            switch (gisMapProvider)
            {
                case GisMapProvider.OpenStreetMap:
                    return new OpenStreetMapViewController(gMapAdapter);
                case GisMapProvider.Google:
                    return new GoogleMapViewController(gMapAdapter);
                default:
                    throw new ArgumentOutOfRangeException("gisMapProvider");
            }
        }
    }
}
