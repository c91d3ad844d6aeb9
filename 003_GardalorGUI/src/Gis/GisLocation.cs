namespace Gardalor.Gis
{
    public sealed class GisLocation
    {
        public WorldPoint WorldPoint { get; set; }
    }
}
