// Stand-in for the usage metrics sent to the maker: nothing is sent; each use is written to the
// client's log (the trace listeners the client's logger writes to).

namespace Gardalor
{
    public static class MetricsHelper
    {
        public static void ReportUsage(string feature)
        {
            UsageLog.Write("Metrics", feature);
        }
    }
}
