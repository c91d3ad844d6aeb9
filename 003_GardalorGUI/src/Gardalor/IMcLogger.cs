using System;

namespace Gardalor
{
    public interface IMcLogger
    {
        void LogInfo(string message);

        void LogWarning(string message);

        void LogError(string message);

        void LogException(Exception exception, string message);

        void LogExceptionAsError(Exception exception, string message);
    }
}
