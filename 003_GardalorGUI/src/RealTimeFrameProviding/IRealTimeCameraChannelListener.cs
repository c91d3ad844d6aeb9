using System;

namespace Gardalor.RealTimeFrameProviding
{
    public interface IRealTimeCameraChannelListener
    {
        event EventHandler<CoreEventModel> ChannelEventHappend;

        void Register<T>() where T : SystemEventBase;
    }
}
