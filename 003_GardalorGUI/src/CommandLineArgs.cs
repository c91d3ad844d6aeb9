using System.Globalization;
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

        public bool NoSplash { get; set; }

        public string UserName { get; set; }

        public string UserDisplayName { get; set; }

        public string PassHash { get; set; }

        public UserType UserType { get; set; }

        public static CommandLineArgs Parse(string[] args)
        {
            var result = new CommandLineArgs { UserName = string.Empty, PassHash = string.Empty };
            if (args == null)
                return result;

            for (var i = 0; i < args.Length; i++)
            {
                var name = args[i]?.ToLowerInvariant();
                switch (name)
                {
                    case "-s":
                        result.ServerIp = NextValue(args, ref i) ?? string.Empty;
                        break;
                    case "-port":
                        result.ServerPort = NextInt(args, ref i, result.ServerPort);
                        break;
                    case "-sslport":
                        result.ServerSslPort = NextInt(args, ref i, result.ServerSslPort);
                        break;
                    case "-connectionprotocol":
                        result.UserConnectionProtocol = (NetworkProtocol)NextInt(args, ref i, (int)result.UserConnectionProtocol);
                        break;
                    case "-u":
                    case "-login":
                        result.UserName = NextValue(args, ref i) ?? string.Empty;
                        break;
                    case "-ph":
                        result.PassHash = NextValue(args, ref i) ?? string.Empty;
                        break;
                    case "-usertype":
                        result.UserType = (UserType)NextInt(args, ref i, (int)result.UserType);
                        result.IsExternalUser = IsExternal(result.UserType);
                        result.IsCloud |= result.UserType == UserType.Cloud;
                        break;
                    case "-mon":
                        result.MonitorNumber = NextInt(args, ref i, result.MonitorNumber);
                        break;
                    case "-cloud":
                        result.IsCloud = true;
                        result.UserType = UserType.Cloud;
                        break;
                    case "-nosplash":
                        result.NoSplash = true;
                        break;
                    case "-noautoupdate":
                        result.NoAutoUpdate = true;
                        break;
                    case "-unsuccessfullupdate":
                        result.UnsuccessfullUpdate = true;
                        break;
                }
            }

            return result;
        }

        public void Clear()
        {
            UserName = string.Empty;
            UserDisplayName = null;
            PassHash = string.Empty;
        }

        private static string NextValue(string[] args, ref int index)
        {
            if (index + 1 >= args.Length)
                return null;

            index++;
            return args[index];
        }

        private static int NextInt(string[] args, ref int index, int defaultValue)
        {
            var value = NextValue(args, ref index);
            return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var number) ? number : defaultValue;
        }

        private static bool IsExternal(UserType userType)
        {
            return userType == UserType.External
                   || userType == UserType.ActiveDirectoryUnencrypted
                   || userType == UserType.ActiveDirectoryEncrypted;
        }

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
