using System;
using System.Collections.Concurrent;
using System.Diagnostics;

namespace Gardalor.GUI
{
    public static class MethodTimeMeter
    {
        private static readonly ConcurrentDictionary<string, Stopwatch> Started = new ConcurrentDictionary<string, Stopwatch>();

        public static void Start(string operationName)
        {
            if (string.IsNullOrEmpty(operationName))
                return;

            var stopwatch = Stopwatch.StartNew();
            Started.AddOrUpdate(operationName, stopwatch, (name, previous) =>
            {
                Logger.Info(string.Format("{0}: {1} ms since the previous start", name, previous.ElapsedMilliseconds));
                return stopwatch;
            });
            Logger.Info(string.Format("{0} started", operationName));
        }
    }
}
