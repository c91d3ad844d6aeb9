// Stand-in for the client library's network system fabric: hands plug-ins the server
// stand-in's archive events reader.
using Gardalor.Archiving;
using Gardalor.ClientServer;

namespace Server
{
    public class ClientNetworkSystemFabric : IClientNetworkSystemFabric
    {
        private readonly IArchiveEventsReader _archiveEventsReader;

        public ClientNetworkSystemFabric(IArchiveEventsReader archiveEventsReader)
        {
            _archiveEventsReader = archiveEventsReader;
        }

        public IArchiveEventsReader GetArchiveEventsReader()
        {
            return _archiveEventsReader;
        }
    }
}
