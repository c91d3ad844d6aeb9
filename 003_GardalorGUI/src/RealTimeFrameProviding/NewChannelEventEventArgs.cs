using System;

namespace Gardalor.RealTimeFrameProviding
{
    public class NewChannelEventEventArgs : EventArgs
    {
        public NewChannelEventEventArgs(CoreEvent chEvent)
        {
            ChEvent = chEvent;
        }

        public CoreEvent ChEvent { get; }
    }
}
