using System;
using System.Diagnostics;

namespace Gardalor
{
    public static class Logger
    {
        private static readonly IMcLogger ClientLogger = new TraceLogger("Client");

        public static IMcLogger GetLogger()
        {
            return ClientLogger;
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
