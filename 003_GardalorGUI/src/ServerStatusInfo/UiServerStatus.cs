/*
 * Server states shown in the UI, ranging from active through license error to unknown.
 */
namespace Gardalor.GUI.ServerStatusInfo
{
    public enum UiServerStatus
    {
        Active,
        ActiveWithCriticalErrors,
        ActiveWithErrors,
        Stopped,
        Loading,
        LicenseError,
        Unknown
    }
}
