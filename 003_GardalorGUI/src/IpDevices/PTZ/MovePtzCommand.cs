using System;
using Gardalor.IpDevices.Commands;

namespace Gardalor.IpDevices.PTZ
{
    [Serializable]
    public class MovePtzCommand : PtzCommand
    {
        public MovePtzCommand(StreamTypes streamType, int panSpeed, int tiltSpeed)
        {
            StreamType = streamType;
            PanSpeed = panSpeed;
            TiltSpeed = tiltSpeed;
        }

        public StreamTypes StreamType { get; }

        public int PanSpeed { get; }

        public int TiltSpeed { get; }
    }
}
