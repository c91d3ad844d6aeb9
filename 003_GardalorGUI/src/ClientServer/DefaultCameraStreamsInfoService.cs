using System;
using System.Collections.Generic;
using System.Linq;

namespace Gardalor.ClientServer
{
    public class DefaultCameraStreamsInfoService : ICameraStreamsInfoService
    {
        public IEnumerable<CameraStreamsInfo> GetCamerasStreamsInfos()
        {
            return Enumerable.Empty<CameraStreamsInfo>();
        }

        public void AddStreamSizeChanged(Action<CameraStreamsInfo> handler)
        {
        }

        public void RemoveStreamSizeChanged(Action<CameraStreamsInfo> handler)
        {
        }
    }
}
