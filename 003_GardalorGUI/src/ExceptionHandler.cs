using System;
using Gardalor;

public static class ExceptionHandler
{
    public static void HandleException(Exception exception, string message)
    {
        Logger.LogHandledException(exception, message);
    }

    public static void Handle(this Exception exception, string message)
    {
        Logger.LogHandledException(exception, message);
    }

    public static void HandleInteractiveException(Exception exception, string message)
    {
        Logger.LogHandledException(exception, message);
    }
}
