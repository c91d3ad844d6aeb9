using System;

namespace Gardalor.Config
{
    [Serializable]
    [GardalorSerializable]
    public class ServerNetworkInfo
    {
        public string Ip { get; set; }

        public int Port { get; set; }

        public int SslPort { get; set; }
    }
}
