// Stand-in for the telemetry sent to the maker from the screens' view models: nothing is sent;
// each event is written to the client's log (the trace listeners the client's logger writes to).

namespace Gardalor
{
    public static class TelemetryExtensions
    {
        public static void TrackEvent(this object source, string eventName)
        {
            UsageLog.Write("Telemetry", $"{source.GetType().Name}: {eventName}");
        }
    }
}
