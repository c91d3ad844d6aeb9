// Stand-in for the server's client library: platform services. The in-process server shares the
// client's clock, so synchronising with it leaves the clock as it is.
using Gardalor;

namespace Server
{
    internal class PlatformServicesProvider : IPlatformServicesProvider, ISystemClockSyncService
    {
        public ISystemClockSyncService GetSystemClockSyncService()
        {
            return this;
        }

        public void SynchronizeSystemTimeWithServer(string serverIp)
        {
        }
    }
}
