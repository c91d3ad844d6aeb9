namespace Gardalor.Common
{
    public static class LogController
    {
        private static readonly IMcLogger UserActionsLogger = Logger.Get("UserActions");

        public static void Log(string action, string details = "")
        {
            UserActionsLogger.LogInfo(string.IsNullOrEmpty(details) ? action : $"{action}: {details}");
        }
    }
}
