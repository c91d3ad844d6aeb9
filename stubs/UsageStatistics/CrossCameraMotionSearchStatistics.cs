// Stand-in for the usage statistics of the cross-camera search sent to the maker: nothing is sent;
// each event is written to the client's log (the trace listeners the client's logger writes to).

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
            UsageLog.Write("Usage", $"CrossCameraMotionSearch {logType}");
        }
    }
}
