using System;

namespace Gardalor.GUI
{
    public static class ClientShutdown
    {
        public static IAppTerminator AppTerminator { get; set; }

        public static void Exit(int exitCode)
        {
            var appTerminator = AppTerminator;
            if (appTerminator == null)
            {
                Environment.Exit(exitCode);
                return;
            }

            appTerminator.TryTerminateApp(exitCode, "Client restart");
        }
    }
}
