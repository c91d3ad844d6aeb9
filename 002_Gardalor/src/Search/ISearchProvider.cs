/*
 * Contract that supplies search: its logic, a result view model, the available filter types, and a
 * filter for a given type.
 */
using System.Collections.Generic;
using CommonTools.Indexing;

namespace Gardalor.Search
{
    public interface ISearchProvider
    {
        ISearchLogic GetSearchLogic();

        SearchResultsVm GetSearchResultsVm(); 

        IEnumerable<SearchFilterType> GetFilterTypes();

        SearchFilterSdkBase GetSearchFilter(SearchFilterType filterType);
    }
}
