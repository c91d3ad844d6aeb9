using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.GUI
{
    /// <summary>
    /// Источник кадров архива для просмотрщика: кадры тех каналов, что есть в конфигурации.
    /// </summary>
    public class ArchiveViewerPresentationFabric : IArchiveProviderCreator
    {
        private readonly IArchiveFramesReceiverFabric _archiveFramesReceiverFabric;

        private readonly IChannelsConfigReader _channelsConfigReader;

        public ArchiveViewerPresentationFabric(
            IArchiveFramesReceiverFabric archiveFramesReceiverFabric,
            IChannelsConfigReader channelsConfigReader,
            IMultiServerConfigReader multiServerConfigReader)
        {
            _archiveFramesReceiverFabric = archiveFramesReceiverFabric ?? throw new ArgumentNullException(nameof(archiveFramesReceiverFabric));
            _channelsConfigReader = channelsConfigReader ?? throw new ArgumentNullException(nameof(channelsConfigReader));
        }

        public IEnumerable<RawFrame> ReadArchiveFrames(Guid channelId, DateTime fromUtcTime, DateTime toUtcTime)
        {
            if (!_channelsConfigReader.GetAllConfigs().Any(config => config.ChDef.Id == channelId))
            {
                return Enumerable.Empty<RawFrame>();
            }

            return _archiveFramesReceiverFabric.ReadArchiveFrames(channelId, fromUtcTime, toUtcTime);
        }
    }
}
