namespace Gardalor.RealTimeFrameProviding
{
    public enum VideoResolutions
    {
    }
}
