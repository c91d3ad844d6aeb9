namespace Gardalor.GUI
{
    public class CommandLineArgs
    {
        public int MonitorNumber { get; set; } = -1;

        public string UserName { get; set; }

        public string PassHash { get; set; }

        public UserType UserType { get; set; }

        public static string GetUserTypeString(CommandLineArgs commandLineArgs)
        {
            return ((int)commandLineArgs.UserType).ToString();
        }

        public static string GetUserPasswordString(CommandLineArgs commandLineArgs)
        {
            return commandLineArgs.PassHash;
        }
    }
}
