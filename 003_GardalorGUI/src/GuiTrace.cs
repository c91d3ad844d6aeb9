namespace Gardalor.GUI
{
    /// <summary>
    /// Отметки о действиях пользователя в журнале клиента.
    /// </summary>
    internal static class GuiTrace
    {
        public static void TraceBegin(string actionName)
        {
            Logger.Info("GUI: " + actionName);
        }
    }
}
