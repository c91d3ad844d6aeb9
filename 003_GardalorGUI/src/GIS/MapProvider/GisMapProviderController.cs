/*
 * Keeps the chosen map provider in the shared GisConfig object. Reads come straight from the
 * config. Each set writes the config first and then raises GisMapProviderChanged with the new
 * value.
 */
using System;
using Gardalor.Gis.Primitives.Serializable;

namespace Gardalor.GUI.GIS.MapProvider
{
    public class GisMapProviderController
    {
        public event EventHandler<GisMapProvider> GisMapProviderChanged;

        private readonly GisConfig _gisConfig;

        public GisMapProviderController(GisConfig gisConfig)
        {
            _gisConfig = gisConfig;
        }

        public GisMapProvider GetGisMapProvider()
        {
            return _gisConfig.GisMapProvider;
        }

        public void SetGisMapProvider(GisMapProvider gisMapProvider)
        {
            _gisConfig.GisMapProvider = gisMapProvider;
            GisMapProviderChanged?.Invoke(this, gisMapProvider);
        }
    }
}
