using System;
using Gardalor.IpDevices.Commands;

namespace Gardalor.IpDevices.PTZ
{
    [Serializable]
    public class GetTourStatePtzCommand : PtzCommand
    {
    }
}
