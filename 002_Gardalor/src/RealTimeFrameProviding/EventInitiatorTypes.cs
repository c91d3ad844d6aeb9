namespace Gardalor.RealTimeFrameProviding
{
    public enum EventInitiatorTypes
    {
    }
}
