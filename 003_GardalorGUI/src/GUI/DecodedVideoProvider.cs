using System;

namespace Gardalor.GUI
{
    public class DecodedVideoProvider
    {
        private bool _isGpuDecodingAvailable;

        public event Action GpuDecodingAvailabilityChanged;

        public bool IsGpuDecodingAvailable
        {
            get { return _isGpuDecodingAvailable; }
            set
            {
                if (_isGpuDecodingAvailable == value)
                {
                    return;
                }
                _isGpuDecodingAvailable = value;
                GpuDecodingAvailabilityChanged?.Invoke();
            }
        }

        public VideoDecoderGpuDecodingStateChecker CreateGpuDecodingChecker(Guid channelId, bool isUseH264GpuDecoding)
        {
            return new VideoDecoderGpuDecodingStateChecker(this, channelId, isUseH264GpuDecoding);
        }
    }
}
