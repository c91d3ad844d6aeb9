using System;

namespace Gardalor
{
    public static class ExceptionExtensions
    {
        public static void LogHandledException(this Exception exception, string message)
        {
            Logger.LogHandledException(exception, message);
        }

        public static void ProcessException(this Exception exception, string message)
        {
            Logger.GetLogger().LogException(exception, message ?? string.Empty);
        }

        public static void TraceMcException(this Exception exception, string message = null)
        {
            Logger.GetLogger().LogException(exception, message ?? string.Empty);
        }

        public static void Log(this Exception exception, string message)
        {
            Logger.GetLogger().LogException(exception, message ?? string.Empty);
        }

        public static void LocalLog(this Exception exception, string message)
        {
            Logger.GetLogger().LogException(exception, message ?? string.Empty);
        }

        public static void LogException(this Exception exception, string message)
        {
            Logger.GetLogger().LogException(exception, message ?? string.Empty);
        }

        public static void LogError(this Exception exception)
        {
            LogError(exception, null);
        }

        public static void LogError(this Exception exception, string message)
        {
            Logger.GetLogger().LogException(exception, message ?? string.Empty);
        }

        public static void LogAll(this Exception exception, string message)
        {
            Logger.GetLogger().LogException(exception, message ?? string.Empty);
        }

        public static void ReportError(this Exception exception, string message)
        {
            Logger.GetLogger().LogException(exception, message ?? string.Empty);
        }
    }
}
