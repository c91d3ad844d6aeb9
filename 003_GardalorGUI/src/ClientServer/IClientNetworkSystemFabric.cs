using Gardalor.Archiving;

namespace Gardalor.ClientServer
{
    public interface IClientNetworkSystemFabric
    {
        IArchiveEventsReader GetArchiveEventsReader();
    }
}
