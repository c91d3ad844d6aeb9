// Stand-in for the analytics client that reports screen use to the maker: nothing is sent; each
// event is written to the client's log.

namespace CommonTools
{
    public static class AnalyticsClient
    {
        public static void SendEvent(string eventName)
        {
            UsageLog.Write("Analytics", eventName);
        }

        public static void SendEvent(string eventName, string value)
        {
            UsageLog.Write("Analytics", $"{eventName} {value}");
        }
    }
}
