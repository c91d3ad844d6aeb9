using Gardalor.ClientServer;
using Gardalor.Network;

namespace Gardalor.GUI
{
    public class CommandLineArgs
    {
        public string ServerIp { get; set; } = string.Empty;

        public int ServerPort { get; set; }

        public int ServerSslPort { get; set; }

        public NetworkProtocol UserConnectionProtocol { get; set; }

        public bool IsExternalUser { get; set; }

        public bool IsCloud { get; set; }

        public bool NoAutoUpdate { get; set; }

        public bool UnsuccessfullUpdate { get; set; }

        public int MonitorNumber { get; set; } = -1;

        public string UserName { get; set; }

        public string PassHash { get; set; }

        public UserType UserType { get; set; }

        public static string GetUserTypeString(CommandLineArgs commandLineArgs)
        {
            return ((int)commandLineArgs.UserType).ToString();
        }

        public static string GetUserTypeString(AuthInfo authInfo)
        {
            return ((int)authInfo.UserType).ToString();
        }

        public static string GetUserPasswordString(AuthInfo authInfo)
        {
            return authInfo.Password;
        }

        public static string GetUserPasswordString(CommandLineArgs commandLineArgs)
        {
            return commandLineArgs.PassHash;
        }
    }
}
