using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace GUISDK
{
    public class ExtendedTree : UserControl, IExtendedTree
    {
        private readonly TreeListView _treeView;
        private TreeViewModel _topVisibleNode;

        public ExtendedTree()
        {
            _treeView = new TreeListView { ItemTemplate = CreateNodeTemplate(), ItemContainerStyle = CreateContainerStyle() };
            Content = _treeView;
        }

        public TreeViewModel TopVisibleNode
        {
            get { return _topVisibleNode; }
            set
            {
                _topVisibleNode = value;
                _treeView.ItemsSource = value == null ? null : new[] { value };
            }
        }

        public void ExpandAllTree(bool isExpanded)
        {
            if (_topVisibleNode is CheckableTreeViewModel node)
            {
                Expand(node, isExpanded);
            }
        }

        public void AfterInitializeTree()
        {
            if (_topVisibleNode is CheckableTreeViewModel node)
            {
                node.IsExpanded = true;
            }
        }

        private static void Expand(CheckableTreeViewModel node, bool isExpanded)
        {
            node.IsExpanded = isExpanded;
            foreach (var child in node.Children)
            {
                Expand(child, isExpanded);
            }
        }

        private static HierarchicalDataTemplate CreateNodeTemplate()
        {
            var panel = new FrameworkElementFactory(typeof(StackPanel));
            panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);

            var checkBox = new FrameworkElementFactory(typeof(CheckBox));
            checkBox.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            checkBox.SetBinding(UIElement.VisibilityProperty, new Binding(nameof(CheckableTreeViewModel.IsCheckable)) { Converter = new BooleanToVisibilityConverter() });
            checkBox.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, new Binding(nameof(CheckableTreeViewModel.IsChecked)) { Mode = BindingMode.TwoWay });
            panel.AppendChild(checkBox);

            var text = new FrameworkElementFactory(typeof(TextBlock));
            text.SetValue(FrameworkElement.MarginProperty, new Thickness(4, 0, 0, 0));
            text.SetBinding(TextBlock.TextProperty, new Binding(nameof(CheckableTreeViewModel.Header)));
            panel.AppendChild(text);

            return new HierarchicalDataTemplate
            {
                ItemsSource = new Binding(nameof(CheckableTreeViewModel.Children)),
                VisualTree = panel
            };
        }

        private static Style CreateContainerStyle()
        {
            var style = new Style(typeof(TreeListViewItem));
            style.Setters.Add(new Setter(TreeViewItem.IsExpandedProperty, new Binding(nameof(CheckableTreeViewModel.IsExpanded)) { Mode = BindingMode.TwoWay }));
            style.Setters.Add(new Setter(TreeViewItem.IsSelectedProperty, new Binding(nameof(CheckableTreeViewModel.IsSelected)) { Mode = BindingMode.TwoWay }));
            return style;
        }

        private class TreeListView : TreeView
        {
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
}
