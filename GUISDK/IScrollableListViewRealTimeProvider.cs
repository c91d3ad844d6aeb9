using System;
using System.Collections.Generic;

namespace GUISDK
{
    public interface IScrollableListViewRealTimeProvider
    {
        event Action<List<IScrollableListViewItem>> NewItemCame;
    }
}
