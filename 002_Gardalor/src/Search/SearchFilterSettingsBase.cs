namespace Gardalor.Search
{
    public abstract class SearchFilterSettingsBase
    {
        public abstract bool NotEquals(SearchFilterSettingsBase otherSettings);
    }
}
