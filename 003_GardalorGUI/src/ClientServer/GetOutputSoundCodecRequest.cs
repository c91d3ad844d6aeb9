using System;

namespace Gardalor.ClientServer
{
    public class GetOutputSoundCodecRequest : ServerRequest
    {
        public GetOutputSoundCodecRequest(ServerUrls serverUrls, Guid channelId, AuthInfo authInfo)
            : base(serverUrls)
        {
            ChannelId = channelId;
            AuthInfo = authInfo;
        }

        public Guid ChannelId { get; }

        public AuthInfo AuthInfo { get; }
    }
}
