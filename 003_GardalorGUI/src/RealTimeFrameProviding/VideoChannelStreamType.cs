namespace Gardalor.RealTimeFrameProviding
{
    public enum VideoChannelStreamType
    {
        Main,
        Alternative
    }
}
