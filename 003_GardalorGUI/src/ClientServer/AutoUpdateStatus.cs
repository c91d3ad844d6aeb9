namespace Gardalor.ClientServer
{
    public enum AutoUpdateStatus
    {
        Unknown,
        UpToDate,
        DownloadRequired
    }
}
