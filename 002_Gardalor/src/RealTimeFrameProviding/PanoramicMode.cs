namespace Gardalor.RealTimeFrameProviding
{
    public enum PanoramicMode
    {
    }
}
