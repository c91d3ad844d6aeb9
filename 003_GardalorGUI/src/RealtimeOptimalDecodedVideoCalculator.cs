/*
 * Chooses which of a channel's video streams to decode, and with what parameters. For each stream
 * with the video role, it gathers the current stream size, a display size that accounts for
 * rotation, and the requested render size, then a stream selector picks one. The result combines
 * that stream's rotation, the zoom-adjusted request size, the scale quality, and whether the GPU
 * checker reports GPU decoding. State-change subscribers are attached to both the GPU checker and
 * the stream size provider, so either kind of change notifies them. The checker is created in the
 * constructor and disposed in Dispose.
 */
using System;
using System.Windows;
using Gardalor.Config;

namespace Gardalor.GUI
{
    internal class RealtimeOptimalDecodedVideoCalculator : IOptimalDecodedVideoCalculator
    {
        public event Action CalculatorStateChanged
        {
            // Add and remove must stay paired across both sources, or a detached handler would
            // keep firing from one of them.
            add
            {
                _gpuDecodingChecker.RegisterCalculatorStateChange(value);
                _cameraStreamSizeProvider.StreamSizeChange += value;
            }
            remove
            {
                _gpuDecodingChecker.UnregisterCalculatorStateChange(value);
                _cameraStreamSizeProvider.StreamSizeChange -= value;
            }
        }

        private readonly RealtimeVideoParams _videoParams;
        private readonly VideoDecoderGpuDecodingStateChecker _gpuDecodingChecker;
        private readonly ICameraStreamSizeProvider _cameraStreamSizeProvider;

        public RealtimeOptimalDecodedVideoCalculator(RealtimeVideoParams videoParams,
            ICameraStreamSizeProvider cameraStreamSizeProvider)
        {
            if (videoParams == null)
            {
                throw new ArgumentNullException("videoParams");
            }

            if (cameraStreamSizeProvider == null)
            {
                throw new ArgumentNullException("cameraStreamSizeProvider");
            }

            _videoParams = videoParams;
            // One checker per calculator, bound to this channel and its H.264 GPU setting, and
            // owned by this instance until Dispose.
            _gpuDecodingChecker = _videoParams.DecodedVideoProvider.CreateGpuDecodingChecker(_videoParams.ChannelId,
                _videoParams.IsUseH264GpuDecoding);
            _cameraStreamSizeProvider = cameraStreamSizeProvider;
        }

        public DecodedVideoParams GetOptimalDecodedVideoParams(RequestedVideoParams requestedVideoParams)
        {
            var availableStreamTypes = _videoParams.CameraStreamSettingsProvider
                .GetAllStreamTypesByRole(_videoParams.ChannelId, CameraStreamRole.VideoStream);
            // Each table starts from Empty, so stream types outside the available list stay empty
            // when read later.
            var streamStats = new CameraStreamResolutions<Int32Size>(Int32Size.Empty);
            var renderStreamDisplaySizes = new CameraStreamResolutions<Size>(Size.Empty);
            var requestedStreamRenderSizes = new CameraStreamResolutions<Int32Size>(Int32Size.Empty);

            foreach (var streamType in availableStreamTypes)
            {
                var streamStat = _cameraStreamSizeProvider.GetActualStreamStatistic(streamType);
                // The raw, unrotated size is kept separately, because the zoom calculation later
                // works in stream coordinates.
                streamStats[streamType] = streamStat.Size;

                var streamSettings = _videoParams.CameraStreamSettingsProvider.GetStreamSettings(_videoParams.ChannelId, streamType);
                // For example, a 1920x1080 stream rotated by 90 degrees becomes a 1080x1920
                // display size, so the selector compares what is actually shown against the
                // requested render size.
                renderStreamDisplaySizes[streamType] = streamSettings.RotationMode.IsRotatedBy90()
                    ? new Size(streamStat.Size.Height, streamStat.Size.Width)
                    : new Size(streamStat.Size.Width, streamStat.Size.Height);

                requestedStreamRenderSizes[streamType] = requestedVideoParams.RenderSizes[streamType];
            }

            var selectedStream = StreamSelector
                .CreateStreamSelector(availableStreamTypes, renderStreamDisplaySizes, requestedStreamRenderSizes, _videoParams)
                .SelectStream();

            var selectedStreamVideoFormat = _videoParams.GetVideoFormat(selectedStream);
            // Only the selected stream's render size is used from here on; the other streams'
            // sizes served only the selection.
            var renderSize = requestedVideoParams.RenderSizes[selectedStream];

            return CalculateRequestedParams(selectedStream, selectedStreamVideoFormat, renderSize, streamStats,
                requestedVideoParams.DigitalZoomRect, requestedVideoParams.IsDisableH264GpuDecoding);
        }

        /// <summary>
        /// Rotation is read again from the stream settings rather than taken from the display-size
        /// loop, so it matches the selected stream.
        /// </summary>
        private DecodedVideoParams CalculateRequestedParams(
            StreamTypes selectedStream,
            VideoStreamFormats selectedStreamVideoFormat,
            Int32Size renderSize,
            CameraStreamResolutions<Int32Size> streamStats,
            ZoomRect digitalZoomRect,
            bool disableH264GpuDecode)
        {
            var streamStat = streamStats[selectedStream];
            var channelId = _videoParams.ChannelId;
            var rotationMode = _videoParams.CameraStreamSettingsProvider.GetStreamSettings(channelId, selectedStream).RotationMode;
            var decodedVideoParams = new VideoDecoderParams(selectedStream, selectedStreamVideoFormat, disableH264GpuDecode);
            // Uses the unrotated stream size gathered earlier, which is consistent with the raw
            // stream coordinates of the zoom rectangle.
            var requestedSize = DigitalZoomHelper.CalculateRequestSize(renderSize, digitalZoomRect, streamStat);
            // The check receives the disable flag inside the decoder params, so a request that
            // disables H.264 GPU decoding can be reported as CPU decoding.
            var isGpuDecoding = _gpuDecodingChecker.IsUsedGpuForDecoding(decodedVideoParams);
            var result = new DecodedVideoParams(requestedSize, selectedStream, rotationMode, _videoParams.ScaleQuality,
                isGpuDecoding);

            return result;
        }

        public void Dispose()
        {
            ((IDisposable)_gpuDecodingChecker).Dispose();
        }
    }
}
