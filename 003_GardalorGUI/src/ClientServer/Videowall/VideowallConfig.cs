using System;
using System.IO;

namespace Gardalor.ClientServer.Videowall
{
    [Serializable]
    [GardalorSerializable]
    public class VideowallConfig
    {
        private const string ControlMonitorFileName = "VideowallControlMonitor.txt";

        public static Guid ReadControlMonitorIdFromFile()
        {
            var path = Path.Combine(PathTools.GetAppDataPath(), ControlMonitorFileName);
            Guid monitorId;
            return File.Exists(path) && Guid.TryParse(File.ReadAllText(path).Trim(), out monitorId) ? monitorId : Guid.Empty;
        }
    }
}
