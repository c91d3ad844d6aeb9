namespace Gardalor.ClientServer
{
    public interface IServerRequestHandler
    {
        object Execute(ServerRequest request);
    }
}
