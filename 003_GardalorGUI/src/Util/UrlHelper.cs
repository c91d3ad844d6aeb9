using System;
using Gardalor.Network;

namespace Gardalor.Util
{
    public static class UrlHelper
    {
        private const string SecureScheme = "https";
        private const string PlainScheme = "http";

        public static string GetHostFromUrl(string url)
        {
            Split(url, out _, out var host, out _);
            return host;
        }

        public static int GetPortFromUrl(string url, int defaultPort)
        {
            Split(url, out _, out _, out var port);
            return int.TryParse(port, out var result) ? result : defaultPort;
        }

        public static string GetHostAndPortFromUrl(string url)
        {
            Split(url, out _, out var host, out var port);

            if (string.IsNullOrWhiteSpace(host) || host.IndexOfAny(new[] { ' ', '/', '\\', '?', '#', '@' }) >= 0)
                throw new GardalorException($"Incorrect server address: {url}");

            if (string.IsNullOrEmpty(port))
                return host;

            if (!int.TryParse(port, out var portNumber) || portNumber <= 0 || portNumber > 65535)
                throw new GardalorException($"Incorrect server port: {url}");

            return $"{host}:{portNumber}";
        }

        public static NetworkProtocol GetNetworkProtocolFromUrl(string url)
        {
            Split(url, out var scheme, out _, out _);
            return string.Equals(scheme, SecureScheme, StringComparison.OrdinalIgnoreCase) ? NetworkProtocol.Encrypted : NetworkProtocol.Unencrypted;
        }

        public static string GetAddrPointPart(string url, AddrPointPart part, string defaultValue)
        {
            Split(url, out _, out var host, out var port);
            var value = part == AddrPointPart.Port ? port : host;
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }

        public static string CreateWellFormedUrl(string url, NetworkProtocol protocol)
        {
            Split(url, out _, out var host, out var port);
            var scheme = protocol == NetworkProtocol.Encrypted ? SecureScheme : PlainScheme;
            return string.IsNullOrEmpty(port) ? $"{scheme}://{host}" : $"{scheme}://{host}:{port}";
        }

        private static void Split(string url, out string scheme, out string host, out string port)
        {
            scheme = string.Empty;
            host = string.Empty;
            port = string.Empty;

            if (string.IsNullOrEmpty(url))
                return;

            var rest = url.Trim();
            var schemeEnd = rest.IndexOf("://", StringComparison.Ordinal);
            if (schemeEnd >= 0)
            {
                scheme = rest.Substring(0, schemeEnd);
                rest = rest.Substring(schemeEnd + 3);
            }

            var pathStart = rest.IndexOf('/');
            if (pathStart >= 0)
                rest = rest.Substring(0, pathStart);

            if (rest.StartsWith("[", StringComparison.Ordinal))
            {
                var end = rest.IndexOf(']');
                if (end < 0)
                {
                    host = rest;
                    return;
                }
                host = rest.Substring(0, end + 1);
                if (end + 1 < rest.Length && rest[end + 1] == ':')
                    port = rest.Substring(end + 2);
                return;
            }

            var colon = rest.LastIndexOf(':');
            if (colon >= 0 && rest.IndexOf(':') == colon)
            {
                host = rest.Substring(0, colon);
                port = rest.Substring(colon + 1);
                return;
            }

            host = rest;
        }
    }
}
