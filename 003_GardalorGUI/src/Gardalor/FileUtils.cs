using System.IO;

namespace Gardalor
{
    public static class FileUtils
    {
        public static void WriteAllBinaryData(string filePath, byte[] data)
        {
            string directory = Path.GetDirectoryName(filePath);
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }
            File.WriteAllBytes(filePath, data);
        }

        public static byte[] ReadAllBinaryData(string filePath)
        {
            return File.ReadAllBytes(filePath);
        }
    }
}
