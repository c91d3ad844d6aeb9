using System;
using Gardalor.Config;

namespace Gardalor.RealTimeFrameProviding
{
    public class RealTimeCameraChannel
    {
        public RealTimeCameraChannel(ChannelDeviceDef chDef)
        {
            ChDef = chDef;
        }

        public ChannelDeviceDef ChDef { get; }

        public RealTimeChannelState State { get; } = new RealTimeChannelState();

        public event EventHandler<CoreEventModel> EventReceived;

        public void OnEventReceived(CoreEventModel coreEventModel)
        {
            EventReceived?.Invoke(this, coreEventModel);
        }
    }
}
