using System;

namespace Gardalor.RealTimeFrameProviding
{
    public interface IRtChannelsProvider
    {
        bool IsRealTimeCameraChannelExist(Guid channelId);

        RealTimeCameraChannel GetRealTimeCameraChannel(Guid channelId);
    }
}
