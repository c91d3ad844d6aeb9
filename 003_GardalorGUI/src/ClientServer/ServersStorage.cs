using System;
using System.Collections.Generic;
using System.Linq;

namespace Gardalor.ClientServer
{
    public class ServersStorage : IConnectionServersUrlsStorage
    {
        private readonly object _locker = new object();
        private readonly List<ServerUrls> _servers = new List<ServerUrls>();

        public ServerUrls FirstConnectedServer { get; private set; }

        public void SetFirstConnectedServer(ServerUrls serverUrls)
        {
            if (serverUrls == null)
                throw new ArgumentNullException(nameof(serverUrls));

            lock (_locker)
            {
                FirstConnectedServer = serverUrls;
                _servers.RemoveAll(server => server.DestinationServerId == serverUrls.DestinationServerId);
                _servers.Insert(0, serverUrls);
            }
        }

        public void AddServer(ServerUrls serverUrls)
        {
            if (serverUrls == null)
                throw new ArgumentNullException(nameof(serverUrls));

            lock (_locker)
            {
                if (_servers.All(server => server.DestinationServerId != serverUrls.DestinationServerId))
                    _servers.Add(serverUrls);
            }
        }

        public List<ServerUrls> GetAllUrls()
        {
            lock (_locker)
            {
                return _servers.ToList();
            }
        }
    }
}
