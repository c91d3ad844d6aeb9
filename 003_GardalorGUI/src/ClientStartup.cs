using System.Reflection;

namespace Gardalor.GUI
{
    public static class ClientStartup
    {
        private static string _exeFile;

        public static string ExeFile
        {
            get => _exeFile ?? Assembly.GetEntryAssembly()?.Location;
            set => _exeFile = value;
        }
    }
}
