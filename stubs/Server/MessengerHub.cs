// Stand-in for the server's messenger: keeps the connected clients, delivers each message to the
// connected receivers and passes their confirmations back to the sender.
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor;

namespace Server
{
    public class MessengerHub
    {
        private readonly Dictionary<Guid, MessengerConnection> _connections = new Dictionary<Guid, MessengerConnection>();

        public MessengerConnection Connect(ConnectedClientInfo client)
        {
            if (client == null)
                throw new ArgumentNullException(nameof(client));

            var connection = new MessengerConnection(this, client);
            lock (_connections)
                _connections[client.ClientId] = connection;
            NotifyClientsChanged();
            return connection;
        }

        internal void Disconnect(MessengerConnection connection)
        {
            lock (_connections)
            {
                if (!_connections.TryGetValue(connection.Client.ClientId, out MessengerConnection current) || current != connection)
                    return;
                _connections.Remove(connection.Client.ClientId);
            }
            NotifyClientsChanged();
        }

        internal List<ConnectedClientInfo> GetClientsExcept(Guid clientId)
        {
            lock (_connections)
                return _connections.Values.Where(c => c.Client.ClientId != clientId).Select(c => c.Client).ToList();
        }

        internal MessengerConnection Find(Guid clientId)
        {
            lock (_connections)
                return _connections.TryGetValue(clientId, out MessengerConnection connection) ? connection : null;
        }

        private void NotifyClientsChanged()
        {
            List<MessengerConnection> connections;
            lock (_connections)
                connections = _connections.Values.ToList();
            foreach (MessengerConnection connection in connections)
                connection.OnClientsChanged();
        }
    }
}
