// Stand-in for the client library's connection to the server: the server's properties come from the served
// configuration (its analytics modules and which of them the server finds events of in the archive).
using System;
using System.Collections.Generic;
using Gardalor.GUI;

namespace Server
{
    internal class ServerConnection : IServerConnection, IServerProperty
    {
        private readonly ServerConfiguration _configuration;

        public ServerConnection(ServerConfiguration configuration)
        {
            _configuration = configuration;
        }

        public IServerProperty GetServerProperty()
        {
            return this;
        }

        public List<Guid> GetAnalyticsSupportedEventsInArchive()
        {
            return new List<Guid>(_configuration.AnalyticsSupportedInArchive);
        }

        public Dictionary<Guid, string> GetAnalyticsNames()
        {
            return new Dictionary<Guid, string>(_configuration.AnalyticsNames);
        }
    }
}
