namespace Gardalor
{
    public static class LoggerExtensions
    {
        public static IMcLogger GetLogger(this string channel)
        {
            return Logger.Get(channel);
        }
    }
}
