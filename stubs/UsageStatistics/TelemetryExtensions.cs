// Stand-in for the telemetry sent to the maker from the screens' view models: nothing is sent;
// each event is written to the client's log (the trace listeners the client's logger writes to).
using System;
using System.Diagnostics;

namespace Gardalor
{
    public static class TelemetryExtensions
    {
        public static void TrackEvent(this object source, string eventName)
        {
            Trace.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} Info [Telemetry] {source.GetType().Name}: {eventName}");
        }
    }
}
