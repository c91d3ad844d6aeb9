using System;

namespace Gardalor.GUI.Videowall
{
    internal class MonitorsTreeModelContent
    {
        public Guid MonitorId { get; set; }

        public bool IsServiceElement { get; set; }
    }
}
