namespace Gardalor.Config
{
    public static class ConnectionSettings
    {
        public static bool IsUseProxy { get; set; }
    }
}
