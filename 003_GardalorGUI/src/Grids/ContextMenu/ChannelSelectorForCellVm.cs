using System;
using System.Collections.Generic;
using GUISDK;

namespace Gardalor.GUI.Grids.ContextMenu
{
    /// <summary>
    /// Дерево каналов, из которого выбирают канал для ячейки сетки.
    /// </summary>
    public class ChannelSelectorForCellVm : IDisposable
    {
        private readonly CheckableChannelTreeBuilder _treeBuilder = new CheckableChannelTreeBuilder();
        private readonly ISecObjectDescription _rootSecObject;
        private readonly List<Guid> _allowedChannels;
        private readonly Guid _initialChannelId;
        private bool _isSelectingInitialChannel;

        public event Action<Guid> ChannelSelected;

        public ChannelSelectorForCellVm(ISecObjectDescription rootSecObject, List<Guid> allowedChannels, Guid initialChannelId)
        {
            _rootSecObject = rootSecObject;
            _allowedChannels = allowedChannels;
            _initialChannelId = initialChannelId;
            _treeBuilder.ChannelSelected += node =>
            {
                if (!_isSelectingInitialChannel)
                {
                    ChannelSelected?.Invoke(node.Description.Id);
                }
            };
        }

        public void BuildChannelTree(IExtendedTree tree)
        {
            _treeBuilder.BuildChannelsTree(tree, _rootSecObject, _allowedChannels, false);
        }

        public void SelectInitialChannel()
        {
            // Marks the cell's own camera in the tree; that is no pick of the user.
            _isSelectingInitialChannel = true;
            _treeBuilder.SetSelectedNode(_treeBuilder.TopVisibleNode?.GetNodeById(_initialChannelId), true);
            _isSelectingInitialChannel = false;
        }

        public void Dispose()
        {
            _treeBuilder.Dispose();
        }
    }
}
