namespace Gardalor.GUI.Common
{
    public static class Helper
    {
        public static void writeConsoleLine(string message)
        {
            Logger.GetLogger().LogInfo(message);
        }
    }
}
