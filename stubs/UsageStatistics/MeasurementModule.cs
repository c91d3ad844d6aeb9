// Stand-in for the usage measurements sent to the maker: nothing is sent; each measurement is
// written to the client's log (the trace listeners the client's logger writes to).

namespace Gardalor
{
    public static class MeasurementModule
    {
        public static void StartMeasurement(string name, params string[] parameters)
        {
            UsageLog.Write("Measurement", $"{name} {string.Join(" ", parameters)}");
        }
    }
}
