using System;
using System.Windows;

namespace Gardalor.GUI.Gis.Events
{
    public sealed class CameraDropedEventArgs : EventArgs
    {
        public Guid ChannelId { get; set; }

        public Point LocalPosition { get; set; }
    }
}
