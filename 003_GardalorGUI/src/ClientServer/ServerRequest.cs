using System.Collections.Generic;

namespace Gardalor.ClientServer
{
    public class ServerRequest
    {
        private readonly Dictionary<string, string> _additionalData = new Dictionary<string, string>();

        public ServerRequest()
        {
        }

        protected ServerRequest(ServerUrls serverUrls)
        {
            ServerUrls = serverUrls;
        }

        public static IServerRequestHandler Handler { get; set; }

        public ServerUrls ServerUrls { get; }

        public Dictionary<string, string> GetAdditionalData()
        {
            return _additionalData;
        }

        public object Execute()
        {
            var handler = Handler;
            if (handler == null)
                throw new ServerConnectionException($"No connection to the server {ServerUrls}.");

            return handler.Execute(this);
        }
    }
}
