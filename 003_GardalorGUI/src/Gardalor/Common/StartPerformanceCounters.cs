using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace Gardalor.Common
{
    public static class StartPerformanceCounters
    {
        private static readonly TimeSpan SamplePeriod = TimeSpan.FromMinutes(1);
        private static readonly IMcLogger CountersLogger = Logger.Get("PerformanceCounters");
        private static readonly object Locker = new object();
        private static readonly List<PerformanceCounter> Counters = new List<PerformanceCounter>();
        private static Timer _timer;

        public static void Start(IEnumerable<PerformanceCounterDescription> counterDescriptions)
        {
            lock (Locker)
            {
                if (_timer != null)
                    return;

                foreach (var description in counterDescriptions ?? Enumerable.Empty<PerformanceCounterDescription>())
                {
                    try
                    {
                        Counters.Add(new PerformanceCounter(description.CategoryName, description.CounterName, description.InstanceName, true));
                    }
                    catch (Exception ex)
                    {
                        CountersLogger.LogWarning($"Counter {description.CategoryName}\\{description.CounterName} is not available: {ex.Message}");
                    }
                }

                if (Counters.Count == 0)
                    return;

                _timer = new Timer(state => Sample(), null, SamplePeriod, SamplePeriod);
            }
        }

        private static void Sample()
        {
            lock (Locker)
            {
                foreach (var counter in Counters)
                {
                    try
                    {
                        CountersLogger.LogInfo($"{counter.CategoryName}\\{counter.CounterName}({counter.InstanceName}) = {counter.NextValue():0.##}");
                    }
                    catch (Exception ex)
                    {
                        CountersLogger.LogWarning($"Failed to read {counter.CategoryName}\\{counter.CounterName}: {ex.Message}");
                    }
                }
            }
        }
    }
}
