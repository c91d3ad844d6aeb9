namespace Gardalor.GUI.Gis.MapProvider
{
    public enum GlobalOverlays
    {
        OpenStreetMap,
        OpenCycleLandscapeMap,
        OpenCycleMap,
        GoogleMap,
        GoogleHybridMap
    }
}
