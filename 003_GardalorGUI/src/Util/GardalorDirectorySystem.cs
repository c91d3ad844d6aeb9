using System.Diagnostics;

namespace Gardalor.Util
{
    public static class GardalorDirectorySystem
    {
        public static string GetPathToClientExecutableFile()
        {
            using (var process = Process.GetCurrentProcess())
            {
                return process.MainModule.FileName;
            }
        }
    }
}
