using System.Threading;
using System.Threading.Tasks;

namespace Gardalor.GUI.Archive.Report.Export.Interfaces
{
    internal interface IFileWriterService
    {
        Task<bool> WriteAsync(string filePath, byte[] data, CancellationToken cancellationToken);
    }
}
