using System;

namespace Gardalor.DecoderService
{
    /// <summary>
    /// Чем и для какого просмотрщика декодируются кадры.
    /// </summary>
    public class AdditionalDecodingInfo
    {
        public AdditionalDecodingInfo(IFrameDecodingService frameDecodingService, Guid viewerId)
        {
            FrameDecodingService = frameDecodingService ?? throw new ArgumentNullException(nameof(frameDecodingService));
            ViewerId = viewerId;
        }

        public IFrameDecodingService FrameDecodingService { get; }

        public Guid ViewerId { get; }
    }
}
