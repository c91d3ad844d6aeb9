using System.IO;

namespace Gardalor.Util
{
    public static class FilePathExtensions
    {
        public static bool FileExists(this string filePath)
        {
            return File.Exists(filePath);
        }

        public static void Write(this string filePath, byte[] data)
        {
            FileUtils.WriteAllBinaryData(filePath, data);
        }
    }
}
