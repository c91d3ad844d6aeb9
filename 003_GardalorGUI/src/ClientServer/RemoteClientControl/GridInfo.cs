using System;

namespace Gardalor.ClientServer.RemoteClientControl
{
    [Serializable]
    [GardalorSerializable]
    public class GridInfo
    {
    }
}
