using System;
using System.Drawing;

namespace Gardalor.GUI.Videowall
{
    internal class VideowallMonitorVm
    {
        public Guid MonitorId { get; set; }

        public Guid ComputerId { get; set; }

        public string IpAddress { get; set; }

        public Rectangle Location { get; set; }
    }
}
