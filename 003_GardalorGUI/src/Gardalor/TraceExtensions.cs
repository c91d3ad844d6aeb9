namespace Gardalor
{
    public static class TraceExtensions
    {
        public static void traceEntrance(this string operation)
        {
            Logger.Get("Trace").LogInfo(operation);
        }
    }
}
