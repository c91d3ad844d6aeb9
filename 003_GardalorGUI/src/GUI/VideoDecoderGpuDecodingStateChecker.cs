using System;
using Gardalor.Config;

namespace Gardalor.GUI
{
    public class VideoDecoderGpuDecodingStateChecker : IDisposable
    {
        private readonly DecodedVideoProvider _provider;
        private readonly bool _isUseH264GpuDecoding;
        private Action _calculatorStateChanged;

        public VideoDecoderGpuDecodingStateChecker(DecodedVideoProvider provider, Guid channelId, bool isUseH264GpuDecoding)
        {
            _provider = provider ?? throw new ArgumentNullException(nameof(provider));
            ChannelId = channelId;
            _isUseH264GpuDecoding = isUseH264GpuDecoding;
            _provider.GpuDecodingAvailabilityChanged += OnGpuDecodingAvailabilityChanged;
        }

        public Guid ChannelId { get; }

        public void RegisterCalculatorStateChange(Action handler)
        {
            _calculatorStateChanged += handler;
        }

        public void UnregisterCalculatorStateChange(Action handler)
        {
            _calculatorStateChanged -= handler;
        }

        public bool IsUsedGpuForDecoding(VideoDecoderParams decoderParams)
        {
            return decoderParams != null
                   && _isUseH264GpuDecoding
                   && _provider.IsGpuDecodingAvailable
                   && !decoderParams.DisableH264GpuDecoding
                   && decoderParams.Format == VideoStreamFormats.H264;
        }

        void IDisposable.Dispose()
        {
            _provider.GpuDecodingAvailabilityChanged -= OnGpuDecodingAvailabilityChanged;
            _calculatorStateChanged = null;
        }

        private void OnGpuDecodingAvailabilityChanged()
        {
            _calculatorStateChanged?.Invoke();
        }
    }
}
