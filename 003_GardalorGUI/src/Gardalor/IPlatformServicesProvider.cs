namespace Gardalor
{
    public interface IPlatformServicesProvider
    {
        ISystemClockSyncService GetSystemClockSyncService();
    }
}
