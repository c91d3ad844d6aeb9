// Stand-in for the usage metrics of the main window's user actions sent to the maker: nothing is
// sent; each action is written to the client's log (the trace listeners the client's logger writes to).
using System;

namespace Gardalor.GUI
{
    public static class MainWindow
    {
        public static void TrackMetrics(ApplicationActions action)
        {
            UsageLog.Write("Metrics", $"{action}");
        }
    }
}
