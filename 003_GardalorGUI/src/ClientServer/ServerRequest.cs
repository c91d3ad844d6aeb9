namespace Gardalor.ClientServer
{
    public abstract class ServerRequest
    {
        protected ServerRequest(ServerUrls serverUrls)
        {
            ServerUrls = serverUrls;
        }

        public static IServerRequestHandler Handler { get; set; }

        public ServerUrls ServerUrls { get; }

        public object Execute()
        {
            var handler = Handler;
            if (handler == null)
                throw new ServerConnectionException($"No connection to the server {ServerUrls}.");

            return handler.Execute(this);
        }
    }
}
