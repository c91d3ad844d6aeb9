using System;

namespace Gardalor.Util
{
    public static class ErrorReportExtensions
    {
        public static void ReportError(this Exception exception, string message)
        {
            Logger.LogError(exception, message);
        }
    }
}
