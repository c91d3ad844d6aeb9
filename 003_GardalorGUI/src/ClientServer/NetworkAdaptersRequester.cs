using System.Collections.Generic;

namespace Gardalor.ClientServer
{
    public class NetworkAdaptersRequester : ServerRequest
    {
        public NetworkAdaptersRequester(ServerUrls serverUrls, AuthInfo authInfo)
            : base(serverUrls)
        {
            AuthInfo = authInfo;
        }

        public AuthInfo AuthInfo { get; }

        public List<NetworkAdapterInfo> GetNetworkAdapters()
        {
            return Execute() as List<NetworkAdapterInfo> ?? new List<NetworkAdapterInfo>();
        }
    }
}
