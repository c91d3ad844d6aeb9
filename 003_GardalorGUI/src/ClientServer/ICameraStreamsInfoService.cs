using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer
{
    public interface ICameraStreamsInfoService
    {
        IEnumerable<CameraStreamsInfo> GetCamerasStreamsInfos();

        void AddStreamSizeChanged(Action<CameraStreamsInfo> handler);

        void RemoveStreamSizeChanged(Action<CameraStreamsInfo> handler);
    }
}
