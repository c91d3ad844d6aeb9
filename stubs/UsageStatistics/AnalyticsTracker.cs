// Stand-in for the analytics tracker of the maker's shared library: nothing is sent; each event is
// written to the client's log (the trace listeners the client's logger writes to).

namespace Common
{
    public static class AnalyticsTracker
    {
        public static void Analytic(AnalyticEvent analyticEvent)
        {
            UsageLog.Write("Analytics", $"{analyticEvent}");
        }
    }
}
