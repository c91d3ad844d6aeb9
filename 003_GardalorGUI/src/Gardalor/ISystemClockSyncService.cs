namespace Gardalor
{
    public interface ISystemClockSyncService
    {
        void SynchronizeSystemTimeWithServer(string serverIp);
    }
}
