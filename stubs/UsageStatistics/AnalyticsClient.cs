// Stand-in for the analytics client that reports screen use to the maker: nothing is sent; each
// event is written to the client's log.
using System;
using System.Diagnostics;

namespace CommonTools
{
    public static class AnalyticsClient
    {
        public static void SendEvent(string eventName)
        {
            Trace.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} Info [Analytics] {eventName}");
        }

        public static void SendEvent(string eventName, string value)
        {
            Trace.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} Info [Analytics] {eventName} {value}");
        }
    }
}
