using System;
using Gardalor.ClientServer;
using Gardalor.Config;

namespace Gardalor.GUI
{
    public interface IVideoViewerInitParams
    {
        Guid ChannelId { get; }

        string ChannelName { get; }

        bool IsSoundReceivingEnabled { get; }

        IViewerTitleParameters ViewerTitleParameters { get; }

        IGlobalRenderService GlobalRenderService { get; }

        IFrameDecodingService FrameDecodingService { get; }

        ICameraStreamSettingsProvider CameraStreamSettingsProvider { get; }

        ICameraStreamsInfoService CameraStreamsInfoService { get; }
    }
}
