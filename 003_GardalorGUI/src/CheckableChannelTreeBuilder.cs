using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GUISDK;

namespace Gardalor.GUI
{
    public class CheckableChannelTreeBuilder : IDisposable
    {
        private readonly List<CheckableChannelTreeViewModel> _channelNodes = new List<CheckableChannelTreeViewModel>();
        private IExtendedTree _tree;

        public CheckableChannelTreeViewModel TopVisibleNode { get; private set; }

        public event Action<CheckableChannelTreeViewModel> ItemChecked;

        public event Action<CheckableChannelTreeViewModel> CheckedStateChanged;

        public event Action<CheckableChannelTreeViewModel> ChannelSelected;

        public void BuildChannelsTree(IExtendedTree tree, ISecObjectDescription rootSecObject, List<Guid> allowedChannels, bool isCheckedByDefault)
        {
            if (tree == null)
                throw new ArgumentNullException(nameof(tree));
            if (rootSecObject == null)
                throw new ArgumentNullException(nameof(rootSecObject));
            if (allowedChannels == null)
                throw new ArgumentNullException(nameof(allowedChannels));

            Dispose();
            _tree = tree;
            TopVisibleNode = CreateObjectNode(rootSecObject, new HashSet<Guid>(allowedChannels)) ?? CreateNode(rootSecObject, TreeItemType.SecObject);
            TopVisibleNode.SetAllIsChecked(isCheckedByDefault);
            TopVisibleNode.CheckedStateChanged += OnCheckedStateChanged;
            _tree.TopVisibleNode = TopVisibleNode;
        }

        public List<Guid> GetCheckedChannelsGuids()
        {
            return _channelNodes.Where(node => node.IsChecked == true).Select(node => node.Description.Id).Distinct().ToList();
        }

        public void SetCheckedChannelsByGuid(IEnumerable<Guid> channelIds)
        {
            if (TopVisibleNode == null)
            {
                return;
            }

            var checkedIds = new HashSet<Guid>(channelIds ?? Enumerable.Empty<Guid>());
            TopVisibleNode.SetCheckedNodesStatesByPredicate(node => checkedIds.Contains(node.Description.Id));
        }

        public void SetSelectedNode(CheckableChannelTreeViewModel node, bool isSelected)
        {
            if (node != null)
            {
                node.IsSelected = isSelected;
            }
        }

        public void ExpandAllTree(bool isExpanded)
        {
            _tree?.ExpandAllTree(isExpanded);
        }

        public void Dispose()
        {
            if (TopVisibleNode != null)
            {
                TopVisibleNode.CheckedStateChanged -= OnCheckedStateChanged;
            }

            foreach (var node in _channelNodes)
            {
                node.PropertyChanged -= OnChannelNodePropertyChanged;
            }

            _channelNodes.Clear();
            TopVisibleNode = null;
        }

        protected virtual CheckableChannelTreeViewModel CreateNode(ISecObjectDescription description, TreeItemType treeItemType)
        {
            return new CheckableChannelTreeViewModel(description, treeItemType);
        }

        private CheckableChannelTreeViewModel CreateObjectNode(ISecObjectDescription secObject, HashSet<Guid> allowedChannels)
        {
            var node = CreateNode(secObject, TreeItemType.SecObject);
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
                var channelNode = CreateNode(channel, TreeItemType.Device);
                channelNode.PropertyChanged += OnChannelNodePropertyChanged;
                _channelNodes.Add(channelNode);
                node.AddChild(channelNode);
            }

            return node.Children.Count > 0 ? node : null;
        }

        private void OnCheckedStateChanged(CheckableTreeViewModel node)
        {
            var channelNode = (CheckableChannelTreeViewModel)node;
            ItemChecked?.Invoke(channelNode);
            CheckedStateChanged?.Invoke(channelNode);
        }

        private void OnChannelNodePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var node = (CheckableChannelTreeViewModel)sender;
            if (e.PropertyName == nameof(CheckableTreeViewModel.IsSelected) && node.IsSelected)
            {
                ChannelSelected?.Invoke(node);
            }
        }
    }
}
