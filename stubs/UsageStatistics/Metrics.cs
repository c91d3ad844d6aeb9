// Stand-in for the usage metrics sent to the maker: nothing is sent; each event is written to the
// client's log (the trace listeners the client's logger writes to).
using System;
using System.Diagnostics;

namespace Gardalor
{
    public static class Metrics
    {
        public static void WriteEvent(string eventName)
        {
            Trace.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} Info [Metrics] {eventName}");
        }
    }
}
