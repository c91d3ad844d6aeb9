using System;

namespace Gardalor.ClientServer
{
    [Serializable]
    [GardalorSerializable]
    public class ServerInfo
    {
        public Guid ServerId { get; set; }

        public string ServerVersion { get; set; }
    }
}
