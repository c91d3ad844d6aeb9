using System;
using System.IO;
using System.Net;
using Gardalor.ClientServer;

namespace Gardalor.GUI.AutoUpdate
{
    public class AutoUpdatePacketDownloader : IAutoUpdatePacketDownloader
    {
        public static string GetUpdateArchiveFilename(UpdateType updateType)
        {
            if (updateType == null)
                throw new ArgumentNullException(nameof(updateType));

            var platform = updateType.Is64Bit ? "x64" : "x86";
            return $"ClientUpdate_{updateType.UpdateTargetType}_{updateType.UpdateLevel}_{platform}.zip";
        }

        public void DownloadUpdate(string serverUrl, AuthInfo user, UpdateType updateType)
        {
            var archivePath = Path.Combine(Path.GetTempPath(), GetUpdateArchiveFilename(updateType));
            var requestUrl = $"{serverUrl.TrimEnd('/')}/update?level={updateType.UpdateLevel}&x64={(updateType.Is64Bit ? 1 : 0)}&type={updateType.UpdateTargetType}";

            using (var client = new WebClient())
            {
                if (user != null)
                    client.Credentials = new NetworkCredential(user.UserName, user.Password);

                client.DownloadFile(requestUrl, archivePath);
            }
        }
    }
}
