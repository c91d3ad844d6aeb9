namespace Gardalor.Search
{
    public abstract class SearchFilterSdkBase
    {
        public abstract SearchFilterSettingsBase Settings { get; }
    }
}
