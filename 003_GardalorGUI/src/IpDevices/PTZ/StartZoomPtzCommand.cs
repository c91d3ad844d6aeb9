using System;
using Gardalor.IpDevices.Commands;

namespace Gardalor.IpDevices.PTZ
{
    [Serializable]
    public class StartZoomPtzCommand : PtzCommand
    {
        public StartZoomPtzCommand(int speed)
        {
            Speed = speed;
        }

        public int Speed { get; }
    }
}
