namespace Gardalor.GUI.Authentication
{
    public enum ComboboxType
    {
        HistoryHeader,
        HistoryServerUrl,
        AutoSearchServersHeader,
        AutoSearchServerUrl,
        AdaptersHeader,
        AdapterIp
    }
}
