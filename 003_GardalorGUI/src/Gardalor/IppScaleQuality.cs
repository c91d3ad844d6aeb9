namespace Gardalor
{
    public enum IppScaleQuality
    {
        NearestNeighbor,
        Nn = NearestNeighbor,
        Bilinear,
        High = Bilinear
    }
}
