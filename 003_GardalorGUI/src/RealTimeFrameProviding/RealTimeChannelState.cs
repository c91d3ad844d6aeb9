using System.Collections.Concurrent;

namespace Gardalor.RealTimeFrameProviding
{
    public class RealTimeChannelState
    {
        private readonly ConcurrentDictionary<VideoChannelStreamType, StreamState> _streamStates =
            new ConcurrentDictionary<VideoChannelStreamType, StreamState>();

        public bool TryGetStreamState(VideoChannelStreamType streamType, out StreamState streamState)
        {
            return _streamStates.TryGetValue(streamType, out streamState);
        }

        public void SetStreamState(VideoChannelStreamType streamType, StreamState streamState)
        {
            _streamStates[streamType] = streamState;
        }
    }
}
