using Gardalor.ClientServer;

namespace Gardalor.GUI.AutoUpdate
{
    public interface IAutoUpdatePacketDownloader
    {
        void DownloadUpdate(string serverUrl, AuthInfo user, UpdateType updateType);
    }
}
