using System;
using System.Windows.Media.Imaging;
using Gardalor.Archiving;
using Gardalor.GUI.FrameExtensions;

namespace Gardalor.GUI.FiltersConstructor
{
    /// <summary>
    /// Достаёт из архива кадр канала, на котором рисуют область или линию фильтра поиска.
    /// </summary>
    internal class ArchiveGetFrameHelper
    {
        private readonly FrameLoader _frameLoader;

        public ArchiveGetFrameHelper(IFrameDecodingService frameDecodingService, IArchiveFramesReceiverFabric archiveFramesReceiverFabric)
        {
            _frameLoader = new FrameLoader(frameDecodingService, archiveFramesReceiverFabric, FrameLoadingMode.Default);
        }

        public Guid ChannelId { get; set; }

        public DateTime TimeUtc { get; set; }

        public BitmapSource GetFrame()
        {
            return _frameLoader.GetFrame(new FramePartLink { ChannelId = ChannelId, timestmp = TimeUtc })?.GetBitmapSource();
        }
    }
}
