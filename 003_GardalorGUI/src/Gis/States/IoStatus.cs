namespace Gardalor.Gis.States
{
    public enum IoStatus
    {
        IoLow,
        IoHigh
    }
}
