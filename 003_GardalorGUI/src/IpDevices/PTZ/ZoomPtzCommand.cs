using System;
using Gardalor.IpDevices.Commands;

namespace Gardalor.IpDevices.PTZ
{
    [Serializable]
    public class ZoomPtzCommand : PtzCommand
    {
        public ZoomPtzCommand(int speed)
        {
            Speed = speed;
        }

        public int Speed { get; }
    }
}
