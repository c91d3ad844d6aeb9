namespace Gardalor.ClientServer
{
    public sealed class PluginCommandRequest : CommandRequest
    {
        public PluginCommandRequest(ClientServerAddress address, PluginCommand command, AuthInfo authInfo)
            : base(address, authInfo)
        {
            Command = command;
        }

        public PluginCommand Command { get; }
    }
}
