namespace Gardalor.Search
{
    public abstract class SearchFilterSdkBase
    {
        public abstract SearchFilterSettingsBase Settings { get; }

        public abstract SearchFilterBaseUc SettingsUc { get; }

        public abstract void SaveSettings();

        public abstract void CancelSettings();

        public abstract void ClearSettings();
    }
}
