namespace Gardalor.ClientServer
{
    public class ServerInfoRequest : ServerRequest
    {
        public ServerInfoRequest(ServerUrls serverUrls)
            : base(serverUrls)
        {
        }
    }
}
