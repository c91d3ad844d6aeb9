using System.Collections.Generic;
using System.Diagnostics;

namespace Gardalor.Common
{
    public class PerformanceCountersSettings
    {
        public static PerformanceCountersSettings Instance { get; } = new PerformanceCountersSettings();

        public List<PerformanceCounterDescription> GetCounters()
        {
            var processName = Process.GetCurrentProcess().ProcessName;
            return new List<PerformanceCounterDescription>
            {
                new PerformanceCounterDescription("Processor", "% Processor Time", "_Total"),
                new PerformanceCounterDescription("Memory", "Available MBytes", string.Empty),
                new PerformanceCounterDescription("Process", "% Processor Time", processName),
                new PerformanceCounterDescription("Process", "Working Set", processName)
            };
        }
    }
}
