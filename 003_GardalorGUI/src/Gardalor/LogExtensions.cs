using System;

namespace Gardalor
{
    public static class LogExtensions
    {
        public static void LogToFile(this Exception exception, string message = null)
        {
            Logger.GetLogger().LogExceptionAsError(exception, message ?? string.Empty);
        }

        public static void LogAsWarn(this Exception exception, string message)
        {
            Logger.GetLogger().LogWarning($"{message} {exception}");
        }

        public static void LogDebug(this IMcLogger logger, string message)
        {
            logger.LogInfo(message);
        }

        public static void Trace(this string message)
        {
            Logger.GetLogger().LogInfo(message);
        }

        public static void TryTrace(this Exception exception, string message)
        {
            try
            {
                Logger.GetLogger().LogExceptionAsError(exception, message);
            }
            catch
            {
            }
        }
    }
}
