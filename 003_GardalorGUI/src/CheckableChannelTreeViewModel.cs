using System;
using GUISDK;

namespace Gardalor.GUI
{
    public class CheckableChannelTreeViewModel : CheckableTreeViewModel
    {
        public CheckableChannelTreeViewModel(ISecObjectDescription description, TreeItemType treeItemType)
        {
            Description = description ?? throw new ArgumentNullException(nameof(description));
            TreeItemType = treeItemType;
            Header = description.Name;
        }

        public ISecObjectDescription Description { get; }

        public TreeItemType TreeItemType { get; }

        public CheckableChannelTreeViewModel GetNodeById(Guid id)
        {
            if (Description.Id == id)
            {
                return this;
            }

            foreach (CheckableChannelTreeViewModel child in Children)
            {
                var node = child.GetNodeById(id);
                if (node != null)
                {
                    return node;
                }
            }

            return null;
        }

        public void SetCheckedNodesStatesByPredicate(Func<CheckableChannelTreeViewModel, bool> predicate)
        {
            SetCheckedNodesStatesByPredicate((CheckableTreeViewModel node) =>
            {
                var channelNode = (CheckableChannelTreeViewModel)node;
                return channelNode.TreeItemType == TreeItemType.Device && predicate(channelNode);
            });
        }
    }
}
