namespace Gardalor.Config
{
    public interface IMultiServerConfigReader
    {
        SecServer GetServer(System.Guid serverId);
    }
}
