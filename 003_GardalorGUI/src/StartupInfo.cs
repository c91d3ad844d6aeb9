using Gardalor.Network;

namespace Gardalor.GUI
{
    public class StartupInfo
    {
        public StartupInfo(CommandLineArgs commandLineArgs)
        {
            CommandLineArgs = commandLineArgs;
        }

        public CommandLineArgs CommandLineArgs { get; }

        public string Host => CommandLineArgs.ServerIp;

        public int Port => Protocol == NetworkProtocol.Http ? CommandLineArgs.ServerPort : CommandLineArgs.ServerSslPort;

        public NetworkProtocol Protocol => CommandLineArgs.UserConnectionProtocol;
    }
}
