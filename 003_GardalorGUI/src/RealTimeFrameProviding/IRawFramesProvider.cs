namespace Gardalor.RealTimeFrameProviding
{
    public interface IRawFramesProvider
    {
        event NewRawFrameEventHandler NewRawFrame;

        void Start();

        void Stop();
    }
}
