using System;
using System.Windows;
using Gardalor.IpDevices.Commands;

namespace Gardalor.IpDevices.PTZ
{
    [Serializable]
    public class MoveToPtzCommand : PtzCommand
    {
        public MoveToPtzCommand(StreamTypes streamType, Point position, Size viewSize)
        {
            StreamType = streamType;
            Position = position;
            ViewSize = viewSize;
        }

        public StreamTypes StreamType { get; }

        public Point Position { get; }

        public Size ViewSize { get; }
    }
}
