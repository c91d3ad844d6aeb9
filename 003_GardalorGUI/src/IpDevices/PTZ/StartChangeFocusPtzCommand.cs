using System;
using Gardalor.IpDevices.Commands;

namespace Gardalor.IpDevices.PTZ
{
    [Serializable]
    public class StartChangeFocusPtzCommand : PtzCommand
    {
        public StartChangeFocusPtzCommand(int speed)
        {
            Speed = speed;
        }

        public int Speed { get; }
    }
}
