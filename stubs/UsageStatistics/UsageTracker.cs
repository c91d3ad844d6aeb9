// Stand-in for the usage statistics sent to the maker: nothing is sent; each event is written to
// the client's log (the trace listeners the client's logger writes to).

namespace Gardalor
{
    public static class UsageTracker
    {
        public static void Track(string eventName)
        {
            UsageLog.Write("Usage", eventName);
        }
    }
}
