using System;
using Gardalor.ClientServer;
using Gardalor.Network;

namespace Gardalor.Config
{
    [Serializable]
    [GardalorSerializable]
    public class SecServer
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public ServerNetworkInfo ServerNetworkInfo { get; set; } = new ServerNetworkInfo();

        public string TimeZoneId { get; set; }

        public ServerUrls GetServerUrls(NetworkProtocol connectionProtocol = NetworkProtocol.Tcp)
        {
            var port = connectionProtocol == NetworkProtocol.Encrypted ? ServerNetworkInfo.SslPort : ServerNetworkInfo.Port;
            return new ServerUrls(NetworkAddressHelper.GetServerAddress(ServerNetworkInfo.Ip, port, connectionProtocol), Id);
        }
    }
}
