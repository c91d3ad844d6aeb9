using System.IO;
using System.IO.Compression;

namespace Gardalor.GUI.AutoUpdate
{
    public class ZipService
    {
        public void UnzipPacket(string archivePath, string destinationFolder)
        {
            Directory.CreateDirectory(destinationFolder);
            ZipFile.ExtractToDirectory(archivePath, destinationFolder);
        }
    }
}
