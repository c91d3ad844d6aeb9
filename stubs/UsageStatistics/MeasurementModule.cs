// Stand-in for the usage measurements sent to the maker: nothing is sent; each measurement is
// written to the client's log (the trace listeners the client's logger writes to).
using System;
using System.Diagnostics;

namespace Gardalor
{
    public static class MeasurementModule
    {
        public static void StartMeasurement(string name, params string[] parameters)
        {
            Trace.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} Info [Measurement] {name} {string.Join(" ", parameters)}");
        }
    }
}
