using System;

namespace Gardalor.ClientServer
{
    /// <summary>
    /// Requests to the servers of the configuration go through the server the client connected to, once it has.
    /// </summary>
    public static class ServerRouting
    {
        public static bool IsRoutingEnabled()
        {
            return CommandInteraction.HasConnectionServerUrls();
        }

        public static ServerUrls GetDestinationServerUrls(Guid serverId)
        {
            return CommandInteraction.GetConnectionServerUrls(serverId);
        }
    }
}
