// Stand-in for the usage statistics of the cross-camera search sent to the maker: nothing is sent;
// each event is written to the client's log (the trace listeners the client's logger writes to).
using System;
using System.Diagnostics;

namespace Gardalor
{
    public enum CrossCameraMotionSearchLogType
    {
        MoveNextTwoMinutes,
        MovePrevTwoMinutes
    }

    public static class CrossCameraMotionSearchStatistics
    {
        public static void Log(CrossCameraMotionSearchLogType logType)
        {
            Trace.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} Info [Usage] CrossCameraMotionSearch {logType}");
        }
    }
}
