// Stand-in for the server's client library: makes the providers that fetch the configuration
// from the in-process server.
using Gardalor.ClientServer;
using Gardalor.ClientServer.ClientLib;

namespace Server
{
    internal class ClientLibServicesFabric : IClientLibServicesFabric
    {
        private readonly ServerConfiguration _configuration;

        public ClientLibServicesFabric(ServerConfiguration configuration)
        {
            _configuration = configuration;
        }

        public ISingleUserConfigProvider CreateSingleUserConfigProvider(ServerUrls serverUrls, AuthInfo authInfo)
        {
            return new SingleUserConfigProvider(_configuration, serverUrls, authInfo);
        }
    }
}
