namespace Gardalor.RealTimeFrameProviding
{
    public interface IRtChannelsController
    {
    }
}
