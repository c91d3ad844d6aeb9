using System;
using System.Windows;
using Gardalor.IpDevices.Commands;

namespace Gardalor.IpDevices.PTZ
{
    [Serializable]
    public class ShowRectPtzCommand : PtzCommand
    {
        public ShowRectPtzCommand(StreamTypes streamType, Rect area, Size viewSize)
        {
            StreamType = streamType;
            Area = area;
            ViewSize = viewSize;
        }

        public StreamTypes StreamType { get; }

        public Rect Area { get; }

        public Size ViewSize { get; }
    }
}
