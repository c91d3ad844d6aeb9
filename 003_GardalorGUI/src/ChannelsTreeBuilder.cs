using System;
using System.Collections.Generic;
using System.Linq;
using GUISDK;

namespace Gardalor.GUI
{
    public class ChannelsTreeBuilder : IDisposable
    {
        private IExtendedTree _tree;

        public ChannelTreeViewModel TopVisibleNode { get; private set; }

        public void BuildChannelsTree(IExtendedTree tree, ISecObjectDescription rootSecObject, List<Guid> allowedChannels)
        {
            if (tree == null)
                throw new ArgumentNullException(nameof(tree));
            if (rootSecObject == null)
                throw new ArgumentNullException(nameof(rootSecObject));
            if (allowedChannels == null)
                throw new ArgumentNullException(nameof(allowedChannels));

            _tree = tree;
            TopVisibleNode = CreateObjectNode(rootSecObject, new HashSet<Guid>(allowedChannels))
                             ?? new ChannelTreeViewModel(rootSecObject, TreeItemType.SecObject);
            _tree.TopVisibleNode = TopVisibleNode;
            _tree.AfterInitializeTree();
        }

        public void Dispose()
        {
            if (_tree != null && ReferenceEquals(_tree.TopVisibleNode, TopVisibleNode))
            {
                _tree.TopVisibleNode = null;
            }

            TopVisibleNode = null;
        }

        private static ChannelTreeViewModel CreateObjectNode(ISecObjectDescription secObject, HashSet<Guid> allowedChannels)
        {
            var node = new ChannelTreeViewModel(secObject, TreeItemType.SecObject);
            foreach (var childObject in secObject.ChildObjects)
            {
                var childNode = CreateObjectNode(childObject, allowedChannels);
                if (childNode != null)
                {
                    node.AddChild(childNode);
                }
            }

            foreach (var channel in secObject.Channels.Where(channel => allowedChannels.Contains(channel.Id)))
            {
                node.AddChild(new ChannelTreeViewModel(channel, TreeItemType.Device));
            }

            return node.Children.Count > 0 ? node : null;
        }
    }
}
