using System;
using System.IO;

namespace Gardalor
{
    public static class PathTools
    {
        public static string GetAppDataPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SurveillanceClient");
        }
    }
}
