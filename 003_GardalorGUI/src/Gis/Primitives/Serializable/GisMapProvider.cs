namespace Gardalor.Gis.Primitives.Serializable
{
    public enum GisMapProvider
    {
        OpenStreetMap,
        Google,
        Yandex
    }
}
