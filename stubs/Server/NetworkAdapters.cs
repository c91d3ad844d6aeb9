// Stand-in for the video-surveillance server: the network adapters of the machine it runs on,
// which is the client's own machine because the stand-in runs in-process.
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using Gardalor;

namespace Server
{
    internal static class NetworkAdapters
    {
        public static List<NetworkAdapterInfo> GetAll()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(adapter => adapter.OperationalStatus == OperationalStatus.Up)
                .Select(adapter => new NetworkAdapterInfo
                {
                    Name = adapter.Name,
                    IpAddresses = adapter.GetIPProperties().UnicastAddresses.Select(address => address.Address.ToString()).ToList()
                })
                .ToList();
        }
    }
}
