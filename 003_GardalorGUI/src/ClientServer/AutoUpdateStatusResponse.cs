using System;

namespace Gardalor.ClientServer
{
    [Serializable]
    [GardalorSerializable]
    public class AutoUpdateStatusResponse
    {
        public AutoUpdateStatus Status { get; set; }
    }
}
