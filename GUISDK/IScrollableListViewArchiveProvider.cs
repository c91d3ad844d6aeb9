using System;
using System.Collections.Generic;

namespace GUISDK
{
    public interface IScrollableListViewArchiveProvider
    {
        event Action<List<IScrollableListViewItem>> NewItemsFromArchive;

        event Action<StatusOfArchiveRequest> EndOfItems;

        int MaxItemsCountInLogic { get; }

        int ArchiveRequestCount { get; }

        void GetArchiveItemsSortByDesc(DateTime? maxTime, int count);

        void GetArchiveItemsSortByAsc(DateTime? minTime, int count);
    }
}
