using GUISDK.Helpers;

namespace Gardalor.GUI
{
    /// <summary>
    /// Подпись выгруженного архива: доступна, когда подпись включена в настройках.
    /// </summary>
    internal class ArchiveSecuritySettingsVm : BaseViewModel
    {
        public ArchiveSecuritySettingsVm(bool isSigningEnabled)
        {
            IsSigningAvailable = isSigningEnabled;
            UseSigning = isSigningEnabled;
        }

        public bool IsSigningAvailable { get; }

        public bool UseSigning
        {
            get => NotifyPropertyGet(() => UseSigning);
            set => NotifyPropertySet(() => UseSigning, value && IsSigningAvailable);
        }
    }
}
