using System;

namespace GUISDK
{
    public interface IScrollableListViewItem : IComparable
    {
        DateTime DateTime { get; }
    }
}
