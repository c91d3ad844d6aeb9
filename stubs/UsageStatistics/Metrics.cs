// Stand-in for the usage metrics sent to the maker: nothing is sent; each event is written to the
// client's log (the trace listeners the client's logger writes to).

namespace Gardalor
{
    public static class Metrics
    {
        public static void WriteEvent(string eventName)
        {
            UsageLog.Write("Metrics", eventName);
        }
    }
}
