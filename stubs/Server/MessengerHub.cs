// Stand-in for the server's messenger: keeps the connected clients, delivers each message to the
// connected receivers and passes their confirmations back to the sender; serves the monitors of the
// connected clients (each client's monitor is the one it connects with).
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor;
using Gardalor.ClientServer.Videowall;
using Gardalor.GUI.Videowall;

namespace Server
{
    public class MessengerHub
    {
        private readonly Dictionary<Guid, MessengerConnection> _connections = new Dictionary<Guid, MessengerConnection>();

        public MessengerConnection Connect(ConnectedClientInfo client)
        {
            return Connect(client, null);
        }

        internal MessengerConnection Connect(ConnectedClientInfo client, IVideowallLocalViewManipulator monitor)
        {
            if (client == null)
                throw new ArgumentNullException(nameof(client));

            var connection = new MessengerConnection(this, client) { Monitor = monitor };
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

        internal List<VideowallMonitor> GetMonitorsExcept(Guid clientId)
        {
            List<MessengerConnection> connections;
            lock (_connections)
                connections = _connections.Values.Where(c => c.Client.ClientId != clientId && c.Monitor != null).ToList();
            return connections.Select(c => new VideowallMonitor { MonitorId = c.Client.ClientId, NullableMonitorInfo = c.Monitor.GetMonitorInfo() }).ToList();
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
