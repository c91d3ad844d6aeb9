/*
 * Declares a profiler that starts measurements, logs UTC frame times, and reports first-run status
 * and last FPS.
 */
using System;

namespace Gardalor.Analysis.VideoAnalysts
{
    public interface IAnalystProfiler
    {
        bool HasCompletedFirstRun { get; }

        double LastMeasuredFps { get; }

        void StartMeasurement();

        void LogMeasurementInfo(DateTime frameTimeUtc);
    }
}
