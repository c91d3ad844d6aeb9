using System;
using System.Net;

namespace Gardalor.Network
{
    public static class NetworkAddressHelper
    {
        public const int DefaultSecurePort = 443;

        public static string LocalClientIp { get; set; } = string.Empty;

        public static string GetServerAddress(string serverIp, int serverPort, NetworkProtocol connectionProtocol)
        {
            var scheme = connectionProtocol == NetworkProtocol.Encrypted ? "https" : "http";
            return $"{scheme}://{serverIp}:{serverPort}";
        }

        public static bool IsLocalHost(string address)
        {
            if (string.IsNullOrEmpty(address))
                return false;

            var host = address;
            var schemeEnd = host.IndexOf("://", StringComparison.Ordinal);
            if (schemeEnd >= 0)
                host = host.Substring(schemeEnd + 3);

            if (host.StartsWith("[", StringComparison.Ordinal))
            {
                var end = host.IndexOf(']');
                host = end > 0 ? host.Substring(1, end - 1) : host.Trim('[');
            }
            else
            {
                var portStart = host.IndexOf(':');
                if (portStart >= 0)
                    host = host.Substring(0, portStart);
            }

            if (host.Equals("localhost", StringComparison.OrdinalIgnoreCase))
                return true;

            return IPAddress.TryParse(host, out var ipAddress) && IPAddress.IsLoopback(ipAddress);
        }
    }
}
