using System;
using System.Collections.Concurrent;
using System.Diagnostics;

namespace Gardalor
{
    public static class Logger
    {
        private static readonly IMcLogger ClientLogger = new TraceLogger("Client");
        private static readonly ConcurrentDictionary<string, IMcLogger> ChannelLoggers = new ConcurrentDictionary<string, IMcLogger>();

        public static IMcLogger GetLogger()
        {
            return ClientLogger;
        }

        public static IMcLogger Get(string channel)
        {
            return ChannelLoggers.GetOrAdd(channel ?? string.Empty, name => new TraceLogger(name));
        }

        public static IMcLogger BuildClientLogger(string channel)
        {
            return Get(channel);
        }

        public static IMcLogger FromName(string channel)
        {
            return Get(channel);
        }

        public static void Info(string message)
        {
            ClientLogger.LogInfo(message);
        }

        public static void ErrorException(string message, Exception exception)
        {
            ClientLogger.LogExceptionAsError(exception, message);
        }

        public static void LogError(Exception exception, string message)
        {
            ClientLogger.LogExceptionAsError(exception, message);
        }

        public static void Error(Exception exception, string message)
        {
            LogError(exception, message);
        }

        public static void Warn(string message)
        {
            ClientLogger.LogWarning(message);
        }

        public static void LogWarning(Exception exception, string message)
        {
            ClientLogger.LogWarning(message + ": " + exception);
        }

        public static void LogInfo(Exception exception, string message)
        {
            ClientLogger.LogInfo(string.IsNullOrEmpty(message) ? exception.ToString() : message + ": " + exception);
        }

        public static void LogHandledException(Exception exception, string message)
        {
            ClientLogger.LogException(exception, message);
        }

        public static void WriteLogUi(Exception exception, string message)
        {
            Get("UI").LogExceptionAsError(exception, message);
        }

        private class TraceLogger : IMcLogger
        {
            private readonly string _name;

            public TraceLogger(string name)
            {
                _name = name;
            }

            public void LogInfo(string message)
            {
                Write("INFO", message);
            }

            public void LogWarning(string message)
            {
                Write("WARN", message);
            }

            public void LogError(string message)
            {
                Write("ERROR", message);
            }

            public void LogException(Exception exception, string message)
            {
                Write("ERROR", $"{message} {exception}");
            }

            public void LogExceptionAsError(Exception exception, string message)
            {
                Write("ERROR", $"{message} {exception}");
            }

            private void Write(string level, string message)
            {
                Trace.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {level} [{_name}] {message}");
            }
        }
    }
}
