using System;
using System.Linq;
using Gardalor.Archiving;
using Gardalor.GUI.CrossCameraTracking;
using MacroscopSDK;

namespace Gardalor.GUI
{
    /// <summary>
    /// Загружает из архива кадр объекта: ближайший к его времени кадр канала, декодированный.
    /// </summary>
    internal class FrameLoader : IPatternFrameLoader
    {
        public static readonly TimeSpan NearestFrameWindow = TimeSpan.FromSeconds(1);

        private readonly IFrameDecodingService _frameDecodingService;
        private readonly IArchiveFramesReceiverFabric _archiveFramesReceiverFabric;

        public FrameLoader(IFrameDecodingService frameDecodingService, IArchiveFramesReceiverFabric archiveFramesReceiverFabric, FrameLoadingMode mode)
        {
            _frameDecodingService = frameDecodingService ?? throw new ArgumentNullException(nameof(frameDecodingService));
            _archiveFramesReceiverFabric = archiveFramesReceiverFabric ?? throw new ArgumentNullException(nameof(archiveFramesReceiverFabric));
        }

        public IDecodedVideoFrame GetFrame(FramePartLink visualizeData)
        {
            var time = visualizeData.timestmp;
            var frame = _archiveFramesReceiverFabric.ReadArchiveFrames(visualizeData.ChannelId, time - NearestFrameWindow, time + NearestFrameWindow)
                .OrderBy(f => Math.Abs((f.TimeStamp - time).Ticks))
                .FirstOrDefault();
            if (frame?.Data == null)
            {
                return null;
            }

            var data = new byte[frame.Data.Length];
            Array.Copy(frame.Data.Data, frame.Data.Offset, data, 0, data.Length);
            return _frameDecodingService.GetDecodedFrame(data, 0, 0);
        }
    }
}
