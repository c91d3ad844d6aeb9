using System;

namespace Gardalor.Analysis.VideoAnalysts
{
    /// <summary>
    /// Профайлер работы видеоаналитики.
    /// </summary>
    public interface IAnalystProfiler
    {
        bool HasCompletedFirstRun { get; }
        double LastMeasuredFps { get; }

        // initialization 
        void StartMeasurement();

        // runtime functions
        void LogMeasurementInfo(DateTime frameTimeUtc);
    }
}
