using System.Net;
using System.Net.Sockets;

namespace Gardalor
{
    public static class IpAddressExtensions
    {
        public static bool IsValidIpV6Address(this string address)
        {
            return IPAddress.TryParse(address?.Trim('[', ']'), out var ipAddress)
                && ipAddress.AddressFamily == AddressFamily.InterNetworkV6;
        }

        public static bool IsLoopbackAddress(this string address)
        {
            if (string.IsNullOrEmpty(address))
                return false;

            if (address.Equals("localhost", System.StringComparison.OrdinalIgnoreCase))
                return true;

            return IPAddress.TryParse(address.Trim('[', ']'), out var ipAddress) && IPAddress.IsLoopback(ipAddress);
        }
    }
}
