using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer
{
    public static class CommandInteraction
    {
        private static readonly object Locker = new object();
        private static readonly Dictionary<Guid, ServerUrls> ConnectionServerUrls = new Dictionary<Guid, ServerUrls>();

        public static string ServerVersion { get; private set; } = string.Empty;

        public static string WebServerVersion { get; private set; } = string.Empty;

        public static string ProtocolVersion { get; private set; } = string.Empty;

        public static bool IsProxyEnabledForEnabledArchives { get; private set; }

        public static object GetServerInfo(ServerInfoRequest request)
        {
            var serverInfo = request.Execute() as ServerInfo;
            if (serverInfo != null)
            {
                ServerVersion = serverInfo.ServerVersion ?? string.Empty;
            }
            if (serverInfo is ServerInfoEx serverInfoEx)
            {
                WebServerVersion = serverInfoEx.WebServerVersion ?? string.Empty;
                ProtocolVersion = serverInfoEx.ProtocolVersion ?? string.Empty;
            }
            return serverInfo;
        }

        public static void SetEnabledProxyForEnabledArchives(bool enabled)
        {
            IsProxyEnabledForEnabledArchives = enabled;
        }

        public static void AddConnectionServerUrlsIfNotExist(ServerUrls connectionServerUrls, Guid serverId)
        {
            lock (Locker)
            {
                if (!ConnectionServerUrls.ContainsKey(serverId))
                {
                    ConnectionServerUrls.Add(serverId, connectionServerUrls);
                }
            }
        }

        public static bool HasConnectionServerUrls()
        {
            lock (Locker)
            {
                return ConnectionServerUrls.Count > 0;
            }
        }

        public static ServerUrls GetConnectionServerUrls(Guid serverId)
        {
            lock (Locker)
            {
                return ConnectionServerUrls.TryGetValue(serverId, out var urls) ? urls : null;
            }
        }
    }
}
