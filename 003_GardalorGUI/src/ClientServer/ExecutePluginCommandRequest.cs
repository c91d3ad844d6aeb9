namespace Gardalor.ClientServer
{
    public class ExecutePluginCommandRequest : ServerRequest
    {
        public ExecutePluginCommandRequest(ServerUrls serverUrls, PluginCommand command, AuthInfo authInfo)
            : base(serverUrls)
        {
            Command = command;
            AuthInfo = authInfo;
        }

        public PluginCommand Command { get; }

        public AuthInfo AuthInfo { get; }

        public int TimeoutMs { get; set; }
    }
}
