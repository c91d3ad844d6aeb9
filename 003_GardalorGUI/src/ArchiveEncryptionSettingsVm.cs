using Gardalor.Client.Services.ArchiveExport;
using GUISDK.GuiEngine;
using CrossCameraTrackingText = Localization.Strings.GUI.CrossCameraTracking;

namespace Gardalor.GUI
{
    /// <summary>
    /// Пароль шифрования выгружаемого архива; пустой пароль — без шифрования.
    /// </summary>
    internal class ArchiveEncryptionSettingsVm : ViewModelWithOkCancelOptions
    {
        public ArchiveEncryptionSettingsVm()
            : base(CrossCameraTrackingText.VideoExport, "OK")
        {
        }

        public string Password
        {
            get { return NotifyPropertyGet(() => Password); }
            set { NotifyPropertySet(() => Password, value); }
        }

        public ArchiveEncryptionSettings EncryptionSettings => string.IsNullOrEmpty(Password)
            ? ArchiveEncryptionSettings.CreateNotEncryptedSettings()
            : new ArchiveEncryptionSettings(Password);
    }
}
