using System;

namespace Gardalor.ClientServer
{
    [Serializable]
    [GardalorSerializable]
    public class ServerInfoEx : ServerInfo
    {
        public string ClientIp { get; set; }

        public string WebServerVersion { get; set; }

        public string ProtocolVersion { get; set; }
    }
}
