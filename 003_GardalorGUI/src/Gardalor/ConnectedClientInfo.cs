using System;

namespace Gardalor
{
    [Serializable]
    [GardalorSerializable]
    public class ConnectedClientInfo
    {
        public Guid ClientId { get; set; }

        public string UserName { get; set; }

        public string ComputerName { get; set; }
    }
}
