namespace Gardalor.Search
{
    public abstract class SearchFilterSettingsBase
    {
        public abstract bool NotEquals(SearchFilterSettingsBase otherSettings);

        public abstract bool IsActive { get; }

        public abstract bool IsReady { get; }
    }
}
