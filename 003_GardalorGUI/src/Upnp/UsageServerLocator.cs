using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Gardalor.Upnp
{
    public sealed class UsageServerLocator : IDisposable
    {
        private const string SearchTarget = "urn:schemas-upnp-org:device:Basic:1";
        private const int SearchPeriodMs = 10000;
        private const int MissedSearchesBeforeDisconnect = 3;
        private static readonly IPEndPoint MulticastEndPoint = ParseEndPoint(ConfigurationManager.AppSettings["ServerSearchEndPoint"] ?? "127.0.0.1:1900");

        private readonly object _locker = new object();
        private readonly Dictionary<string, FoundServer> _servers = new Dictionary<string, FoundServer>();
        private UdpClient _client;
        private Timer _searchTimer;
        private bool _disposed;

        private UsageServerLocator()
        {
        }

        public event Action<UiServerModel> ServerFound;

        public event Action<UiServerModel> ServerDisconnected;

        public static UsageServerLocator Create()
        {
            return new UsageServerLocator();
        }

        public void Run()
        {
            lock (_locker)
            {
                if (_disposed || _client != null)
                    return;

                _client = new UdpClient(new IPEndPoint(IPAddress.Any, 0));
                _client.BeginReceive(OnReceive, _client);
                _searchTimer = new Timer(state => Search(), null, 0, SearchPeriodMs);
            }
        }

        public void Dispose()
        {
            lock (_locker)
            {
                if (_disposed)
                    return;

                _disposed = true;
                _searchTimer?.Dispose();
                _client?.Close();
                _servers.Clear();
            }
        }

        private void Search()
        {
            List<UiServerModel> lostServers;
            lock (_locker)
            {
                if (_disposed)
                    return;

                lostServers = new List<UiServerModel>();
                foreach (var pair in _servers.ToList())
                {
                    pair.Value.MissedSearches++;
                    if (pair.Value.MissedSearches > MissedSearchesBeforeDisconnect)
                    {
                        _servers.Remove(pair.Key);
                        lostServers.Add(pair.Value.Model);
                    }
                }

                var request = "M-SEARCH * HTTP/1.1\r\n" +
                              $"HOST: {MulticastEndPoint}\r\n" +
                              "MAN: \"ssdp:discover\"\r\n" +
                              "MX: 2\r\n" +
                              $"ST: {SearchTarget}\r\n\r\n";
                var bytes = Encoding.ASCII.GetBytes(request);
                try
                {
                    _client.Send(bytes, bytes.Length, MulticastEndPoint);
                }
                catch (Exception ex)
                {
                    Logger.Get("Upnp").LogWarning($"Server search request failed: {ex.Message}");
                }
            }

            foreach (var lostServer in lostServers)
            {
                ServerDisconnected?.Invoke(lostServer);
            }
        }

        private void OnReceive(IAsyncResult result)
        {
            var client = (UdpClient)result.AsyncState;
            UiServerModel foundModel = null;
            try
            {
                var remoteEndPoint = new IPEndPoint(IPAddress.Any, 0);
                var bytes = client.EndReceive(result, ref remoteEndPoint);
                foundModel = RegisterResponse(Encoding.ASCII.GetString(bytes));
            }
            catch (ObjectDisposedException)
            {
                return;
            }
            catch (Exception ex)
            {
                Logger.Get("Upnp").LogWarning($"Server search response failed: {ex.Message}");
            }

            lock (_locker)
            {
                if (_disposed)
                    return;

                try
                {
                    client.BeginReceive(OnReceive, client);
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
            }

            if (foundModel != null)
            {
                ServerFound?.Invoke(foundModel);
            }
        }

        private UiServerModel RegisterResponse(string response)
        {
            var headers = response
                .Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries)
                .Select(line => line.Split(new[] { ':' }, 2))
                .Where(parts => parts.Length == 2)
                .GroupBy(parts => parts[0].Trim().ToUpperInvariant())
                .ToDictionary(group => group.Key, group => group.First()[1].Trim());

            if (!headers.TryGetValue("LOCATION", out var location) || !Uri.TryCreate(location, UriKind.Absolute, out var locationUri))
                return null;

            headers.TryGetValue("SERVER", out var server);
            var serverParts = (server ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var osType = serverParts.Length > 0 ? serverParts[0] : string.Empty;
            var productTypeVersion = serverParts.Length > 0 ? serverParts[serverParts.Length - 1] : string.Empty;

            var serverUrl = $"{locationUri.Host}:{locationUri.Port}";

            lock (_locker)
            {
                if (_servers.TryGetValue(serverUrl, out var known))
                {
                    known.MissedSearches = 0;
                    return null;
                }

                var model = new UiServerModel(serverUrl, productTypeVersion, osType);
                _servers.Add(serverUrl, new FoundServer(model));
                return model;
            }
        }

        private static IPEndPoint ParseEndPoint(string endPoint)
        {
            int colon = endPoint.LastIndexOf(':');
            return new IPEndPoint(IPAddress.Parse(endPoint.Substring(0, colon)), int.Parse(endPoint.Substring(colon + 1)));
        }

        private sealed class FoundServer
        {
            public FoundServer(UiServerModel model)
            {
                Model = model;
            }

            public UiServerModel Model { get; }

            public int MissedSearches { get; set; }
        }
    }
}
