using System.IO;

namespace GUISDK.Utils
{
    public static class FileSystemHelper
    {
        public static bool FileExists(string path)
        {
            return File.Exists(path);
        }
    }
}
