using System;
using System.Diagnostics;

namespace Gardalor.Util
{
    public static class ProcessHelper
    {
        public static bool LaunchProgrammSilently(string path, string arguments, bool waitForExit, int timeoutMs)
        {
            try
            {
                var process = Process.Start(new ProcessStartInfo(path, arguments)
                {
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    WindowStyle = ProcessWindowStyle.Hidden
                });
                if (process == null)
                    return false;

                if (waitForExit && !process.WaitForExit(timeoutMs))
                    return false;

                return !waitForExit || process.ExitCode == 0;
            }
            catch (Exception ex)
            {
                Logger.Get("Process").LogException(ex, "Failed to start " + path);
                return false;
            }
        }
    }
}
