using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.ClientServer.ClientLib;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.GUI.CrossCameraTracking
{
    /// <summary>
    /// Архив ролика сопровождения: в каждом отрезке времени — кадры канала этого отрезка, какой бы канал ни спросили.
    /// </summary>
    internal class CrossCameraTrackingArchiveProviderCreator : IArchiveProviderCreator
    {
        private readonly ArchiveViewerPresentationFabric _channelsArchive;
        private readonly List<IOrderingInterval> _intervals;

        public CrossCameraTrackingArchiveProviderCreator(IArchiveFramesReceiverFabric archiveFramesReceiverFabric, IClientLibServicesFabric clientLibServicesFabric,
            List<IOrderingInterval> intervals, IChannelsConfigReader channelsConfigReader, IMultiServerConfigReader multiServerConfigReader)
        {
            _channelsArchive = new ArchiveViewerPresentationFabric(archiveFramesReceiverFabric, channelsConfigReader, multiServerConfigReader);
            _intervals = intervals ?? throw new ArgumentNullException(nameof(intervals));
        }

        public IEnumerable<RawFrame> ReadArchiveFrames(Guid channelId, DateTime fromUtcTime, DateTime toUtcTime)
        {
            foreach (var interval in _intervals.Where(i => i.DateTimeUtcStart < toUtcTime && fromUtcTime < i.DateTimeUtcEnd))
            {
                var from = interval.DateTimeUtcStart > fromUtcTime ? interval.DateTimeUtcStart : fromUtcTime;
                var to = interval.DateTimeUtcEnd < toUtcTime ? interval.DateTimeUtcEnd : toUtcTime;
                foreach (var frame in _channelsArchive.ReadArchiveFrames(interval.ChannelId, from, to).Where(f => f.TimeStamp < interval.DateTimeUtcEnd))
                {
                    yield return frame;
                }
            }
        }
    }
}
