namespace Gardalor.Gis.Primitives.Models.Objects
{
    public class GisOverlayContentModel
    {
        public double ScaleZoom { get; set; }

        public WorldPoint WorldPosition { get; set; }
    }
}
