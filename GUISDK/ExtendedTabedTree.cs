using System.Windows;
using System.Windows.Controls;

namespace GUISDK
{
    /// <summary>
    /// A tab holding a filter tree; IsActive tells that the tree's filter narrows the search.
    /// </summary>
    public class ExtendedTabedTree : TabItem
    {
        public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register(
            nameof(IsActive), typeof(bool), typeof(ExtendedTabedTree), new PropertyMetadata(false));

        public ExtendedTabedTree()
        {
            Tree = new ExtendedTree();
            Content = Tree;
        }

        public ExtendedTree Tree { get; }

        public bool IsActive
        {
            get { return (bool)GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }
    }
}
