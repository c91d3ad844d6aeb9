/*
 * Opens a path with its associated program through the shell; any failure is only logged, so
 * callers get no signal.
 */
using Gardalor.GUI.Archive.Report.Export.Interfaces;
using System.Diagnostics;

namespace Gardalor.GUI.Archive.Report.Export.Services
{
    internal sealed class ProcessService : IProcessService
    {
        public void Start(string path)
        {
            try
            {
                Process.Start(path);
            }
            catch (System.Exception ex)
            {
                Logger.Error(ex, "Export error occurred when opening a file");
            }
        }
    }
}
