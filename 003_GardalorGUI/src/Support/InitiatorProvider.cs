using Gardalor.RealTimeFrameProviding;

namespace Gardalor.Support
{
    public static class InitiatorProvider
    {
        public static EventInitiator GetInitiator()
        {
            return new EventInitiator();
        }
    }
}
