namespace Gardalor.GUI
{
    public static class ClientContext
    {
        public static StartupInfo StartupInfo { get; set; }
    }
}
