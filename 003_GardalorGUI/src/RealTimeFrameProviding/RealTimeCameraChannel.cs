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

        /// <summary>
        /// Источник кадров живого видео канала; null, если сервер видео канала не отдает.
        /// </summary>
        public IRawFramesProvider RawFramesProvider { get; set; }

        public event EventHandler<CoreEventModel> EventReceived;

        public void OnEventReceived(CoreEventModel coreEventModel)
        {
            EventReceived?.Invoke(this, coreEventModel);
        }
    }
}
