using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Gardalor.Archiving.InteractiveSearch;
using CommonTools.Indexing;

namespace Gardalor.GUI
{
    internal interface IUnifiedSearchFiltersManager
    {
        IInteractiveSearchLogic InteractiveSearchLogic { get; }

        Task<List<Guid>> GetAvailableChannelsAsync(SearchFilterType filterType);

        Task UpdateSharedSearchFilterAsync(List<Guid> channels);

        Task<InteractiveSearchParams> GetCurrentInteractiveSearchParamsAsync(int totalWantVisualizePerPage, DateTime start, DateTime end, List<Guid> channels);

        Task<bool> IsLineCrossSearchEnabled(List<Guid> channels, SearchFilterType filterType);
    }
}
