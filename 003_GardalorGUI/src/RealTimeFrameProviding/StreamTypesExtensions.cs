using Gardalor.Config;

namespace Gardalor.RealTimeFrameProviding
{
    public static class StreamTypesExtensions
    {
        public static VideoChannelStreamType ToVideoChannelStreamType(this StreamTypes streamType)
        {
            return streamType == StreamTypes.MainStream ? VideoChannelStreamType.Main : VideoChannelStreamType.Alternative;
        }
    }
}
