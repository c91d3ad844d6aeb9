using System;
using GUISDK;
using GUISDK.DragAndDrop;
using GUISDK.Helpers;

namespace Gardalor.GUI
{
    public class ChannelTreeViewModel : CheckableTreeViewModel
    {
        public ChannelTreeViewModel(ISecObjectDescription description, TreeItemType treeItemType)
        {
            Description = description ?? throw new ArgumentNullException(nameof(description));
            TreeItemType = treeItemType;
            Header = description.Name;
            IsCheckable = false;
        }

        public ISecObjectDescription Description { get; }

        public TreeItemType TreeItemType { get; }

        public DragAndDropableItem GetItem(BaseViewModel treeViewModel)
        {
            var node = treeViewModel as ChannelTreeViewModel;
            if (node == null || node.TreeItemType != TreeItemType.Device)
            {
                return null;
            }

            return new DragAndDropableItem
            {
                Id = node.Description.Id,
                Content = new System.Windows.Controls.TextBlock { Text = node.Description.Name }
            };
        }
    }
}
