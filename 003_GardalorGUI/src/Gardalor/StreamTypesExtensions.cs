using Gardalor.RealTimeFrameProviding;

namespace Gardalor
{
    public static class StreamTypesExtensions
    {
        public static ChannelStreamTypes ToVideoChannelStreamType(this StreamTypes streamType)
        {
            switch (streamType)
            {
                case StreamTypes.RealtimeAdditional:
                case StreamTypes.ArchiveAdditional:
                    return ChannelStreamTypes.AlternativeVideo;
                default:
                    return ChannelStreamTypes.MainVideo;
            }
        }
    }
}
