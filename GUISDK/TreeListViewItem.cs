using System.Windows;
using System.Windows.Controls;

namespace GUISDK
{
    public class TreeListViewItem : TreeViewItem
    {
        public TreeViewModel Node
        {
            get { return DataContext as TreeViewModel; }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new TreeListViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is TreeListViewItem;
        }
    }
}
