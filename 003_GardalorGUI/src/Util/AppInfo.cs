using System;
using System.IO;

namespace Gardalor.Util
{
    public static class AppInfo
    {
        public static string AppPath => AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
    }
}
