namespace Gardalor.RealTimeFrameProviding
{
    public enum ChannelEventTypes
    {
        NewEvent
    }
}
