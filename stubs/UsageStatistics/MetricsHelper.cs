// Stand-in for the usage metrics sent to the maker: nothing is sent; each use is written to the
// client's log (the trace listeners the client's logger writes to).
using System;
using System.Diagnostics;

namespace Gardalor
{
    public static class MetricsHelper
    {
        public static void ReportUsage(string feature)
        {
            Trace.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} Info [Metrics] {feature}");
        }
    }
}
