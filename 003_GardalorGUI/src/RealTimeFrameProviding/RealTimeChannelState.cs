using System.Collections.Concurrent;

namespace Gardalor.RealTimeFrameProviding
{
    public class RealTimeChannelState
    {
        private readonly ConcurrentDictionary<ChannelStreamTypes, StreamState> _streamStates =
            new ConcurrentDictionary<ChannelStreamTypes, StreamState>();

        public bool TryGetStreamState(ChannelStreamTypes streamType, out StreamState streamState)
        {
            return _streamStates.TryGetValue(streamType, out streamState);
        }

        public void SetStreamState(ChannelStreamTypes streamType, StreamState streamState)
        {
            _streamStates[streamType] = streamState;
        }
    }
}
