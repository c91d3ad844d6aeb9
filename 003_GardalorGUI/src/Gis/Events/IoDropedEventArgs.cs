using System;
using System.Windows;
using Gardalor.Gis;

namespace Gardalor.GUI.Gis.Events
{
    public sealed class IoDropedEventArgs : EventArgs
    {
        public Guid ChannelId { get; set; }

        public Point LocalPosition { get; set; }

        public IoType IoType { get; set; }

        public string Name { get; set; }

        public int IoNumber { get; set; }

        public Guid Id { get; set; }
    }
}
