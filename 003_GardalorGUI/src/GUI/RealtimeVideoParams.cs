using System;
using System.Collections.Generic;
using Gardalor.Config;

namespace Gardalor.GUI
{
    public class RealtimeVideoParams
    {
        private readonly IDictionary<StreamTypes, VideoStreamFormats> _videoFormats;

        public RealtimeVideoParams(Guid channelId, DecodedVideoProvider decodedVideoProvider,
            ICameraStreamSettingsProvider cameraStreamSettingsProvider, IDictionary<StreamTypes, VideoStreamFormats> videoFormats,
            bool isUseH264GpuDecoding, IppScaleQuality scaleQuality)
        {
            ChannelId = channelId;
            DecodedVideoProvider = decodedVideoProvider ?? throw new ArgumentNullException(nameof(decodedVideoProvider));
            CameraStreamSettingsProvider = cameraStreamSettingsProvider ?? throw new ArgumentNullException(nameof(cameraStreamSettingsProvider));
            _videoFormats = videoFormats ?? new Dictionary<StreamTypes, VideoStreamFormats>();
            IsUseH264GpuDecoding = isUseH264GpuDecoding;
            ScaleQuality = scaleQuality;
        }

        public Guid ChannelId { get; }

        public DecodedVideoProvider DecodedVideoProvider { get; }

        public ICameraStreamSettingsProvider CameraStreamSettingsProvider { get; }

        public bool IsUseH264GpuDecoding { get; }

        public IppScaleQuality ScaleQuality { get; }

        public VideoStreamFormats GetVideoFormat(StreamTypes streamType)
        {
            return _videoFormats.TryGetValue(streamType, out var format) ? format : VideoStreamFormats.Unknown;
        }
    }
}
