using System;
using System.IO;

namespace Gardalor.GUI
{
    public static class ArchiveExportHelper
    {
        public const string PlayerInstallerFolderName = "PlayerInstaller";

        public static void CopyMcPlayerInstallerToOutputFolder(string destinationFolderPath)
        {
            if (string.IsNullOrEmpty(destinationFolderPath) || !Directory.Exists(destinationFolderPath))
            {
                return;
            }

            var installerFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, PlayerInstallerFolderName);
            if (!Directory.Exists(installerFolder))
            {
                return;
            }

            foreach (var file in Directory.GetFiles(installerFolder))
            {
                File.Copy(file, Path.Combine(destinationFolderPath, Path.GetFileName(file)), true);
            }
        }
    }
}
