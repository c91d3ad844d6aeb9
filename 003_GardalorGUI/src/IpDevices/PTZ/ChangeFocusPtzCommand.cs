using System;
using Gardalor.IpDevices.Commands;

namespace Gardalor.IpDevices.PTZ
{
    [Serializable]
    public class ChangeFocusPtzCommand : PtzCommand
    {
        public ChangeFocusPtzCommand(int speed)
        {
            Speed = speed;
        }

        public int Speed { get; }
    }
}
