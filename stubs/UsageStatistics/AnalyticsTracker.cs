// Stand-in for the analytics tracker of the maker's shared library: nothing is sent; each event is
// written to the client's log (the trace listeners the client's logger writes to).
using System;
using System.Diagnostics;

namespace Common
{
    public static class AnalyticsTracker
    {
        public static void Analytic(AnalyticEvent analyticEvent)
        {
            Trace.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} Info [Analytics] {analyticEvent}");
        }
    }
}
