using CommonTools.Indexing;

namespace Gardalor.Search
{
    public interface ISearchLogic
    {
        SearchFilterSdkBase GetSearchFilter(SearchFilterType filterType);
    }
}
