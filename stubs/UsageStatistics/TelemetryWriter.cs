// Stand-in for the telemetry sent to the maker: nothing is sent; each event is written to the
// client's log (the trace listeners the client's logger writes to).

namespace Gardalor
{
    public static class TelemetryWriter
    {
        public static void WriteTelemetry(string eventName)
        {
            UsageLog.Write("Telemetry", eventName);
        }
    }
}
