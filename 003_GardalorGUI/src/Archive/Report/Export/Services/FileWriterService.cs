/*
 * Writes a byte array to a file asynchronously and reports the outcome as a bool instead of
 * throwing. Any exception, a cancelled write included, is logged and turned into false.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Gardalor.GUI.Archive.Report.Export.Interfaces;

namespace Gardalor.GUI.Archive.Report.Export.Services
{
    internal sealed class FileWriterService : IFileWriterService
    {
        public Task<bool> WriteAsync(string filePath, byte[] data, CancellationToken cancellationToken)
        {
            return WriteToFileAsync(filePath, data, cancellationToken);
        }
        
        private static async Task<bool> WriteToFileAsync(string filePathAndName, byte[] bytes, CancellationToken cancellationToken)
        {
            try
            {
                // Missing folders on the path are created first, so a path in a new folder can
                // still be written.
                if (!Directory.Exists(Path.GetDirectoryName(filePathAndName)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(filePathAndName));
                }

                // FileMode.Create replaces an existing file from its start.
                using (var fs = new FileStream(filePathAndName, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
                {
                    await fs.WriteAsync(bytes, 0, bytes.Length, cancellationToken);
                    return true;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "WritetofileAsync Error writing to file");
                return false;
            }
        }
    }
}
