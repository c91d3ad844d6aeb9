namespace Gardalor.ClientServer
{
    public interface IConnectionServersUrlsStorage
    {
        void SetFirstConnectedServer(ServerUrls serverUrls);
    }
}
