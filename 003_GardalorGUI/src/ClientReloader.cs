/*
 * Restarts the client with the same connection and user. It builds a command line from the startup
 * info and the configs provider's monitor settings, starts a new copy of the executable with it,
 * and then exits this process with code 0. A lock-guarded flag lets only the first call do any of
 * this, and every later call returns at once.
 */
using System.Diagnostics;

namespace Gardalor.GUI
{
    public class ClientReloader
    {
        private bool _triedToReload;
        private readonly object _tryLockObj = new object();
        private readonly ClientConfigsProvider _clientConfigsProvider;

        public ClientReloader(ClientConfigsProvider clientConfigsProvider)
        {
            _clientConfigsProvider = clientConfigsProvider;
        }

        public void TryReloadClient(bool reloadOnAllMonitors = false)
        {
            // The flag is set inside the lock and never cleared, so two racing calls cannot both
            // start a new process, even if the first one later fails.
            lock (_tryLockObj)
            {
                if (_triedToReload)
                    return;
                _triedToReload = true;
            }

            Process.Start(Gardalor.Util.GardalorDirectorySystem.GetPathToClientExecutableFile(), BuildCommandLine(reloadOnAllMonitors));

            ClientShutdown.Exit(0);
        }

        internal string BuildCommandLine(bool reloadOnAllMonitors)
        {
            var startupInfo = ClientContext.StartupInfo;
            var commandLineArgs = startupInfo.CommandLineArgs;
            // A single sign-on user who has a display name is relaunched as a standard user. This
            // changes the shared startup arguments object itself.
            if (commandLineArgs.UserType == UserType.Sso)
            {
                if (!string.IsNullOrEmpty(commandLineArgs.UserDisplayName))
                    commandLineArgs.UserType = UserType.Standard;
            }

            var ut = CommandLineArgs.GetUserTypeString(commandLineArgs);
            var un = commandLineArgs.UserDisplayName ?? commandLineArgs.UserName;
            var up = CommandLineArgs.GetUserPasswordString( commandLineArgs );
            var reloadCmds = "";

            var host = startupInfo.Host;
            var port = startupInfo.Port;
            var protocol = (int)startupInfo.Protocol;
            var portArgsName = startupInfo.Protocol == Network.NetworkProtocol.Http ? "-port" : "-sslport";
            // Example: host srv over HTTP on port 80 gives "-s srv -port 80 -connectionprotocol "
            // followed by the protocol's integer value; any other protocol uses -sslport instead
            // of -port.
            reloadCmds = string.Format("-s {0} {1} {2} -connectionprotocol {3} ", host, portArgsName, port, protocol);

            reloadCmds += "-usertype "+ ut;
            // The name is wrapped in quotes so a name with spaces stays one argument. The display
            // name is used when present, otherwise the login name.
            reloadCmds += " -u \""+ EscapeQuotes(un) + "\" ";

            if (up != "")
            {
                reloadCmds += " -ph "+ up;
            }

            if(_clientConfigsProvider.MonitorConfigProvider.ClientIsMultiMonitoringMode)
            {
                // Without reloadOnAllMonitors the new process is pinned to the monitor this one
                // was created on; -nosplash is added in multi-monitor mode either way.
                if(!reloadOnAllMonitors)
                {
                    reloadCmds += string.Format(" -mon {0}", _clientConfigsProvider.MonitorConfigProvider.ClientCreatedOnMonitor);
                }

                reloadCmds += " -nosplash";
            }

            return reloadCmds;
        }

        internal static string EscapeQuotes(string value)
        {
            // Example: a"b becomes a\"b. A null value stays null, and string concatenation then
            // turns it into an empty quoted name.
            return value?.Replace("\"", "\\\"");
        }
    }
}
