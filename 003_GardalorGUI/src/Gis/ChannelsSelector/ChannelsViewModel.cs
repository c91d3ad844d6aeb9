using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Gardalor.Config;
using Gardalor.GUI.Gis.ContentPermissionsProvider;
using Gardalor.GUI.Gis.Controllers;
using Gardalor.GUI.Gis.UIObjects;
using GUISDK;
using GUISDK.Controls.Trees.ViewModels.Gis;
using GUISDK.Helpers;

namespace Gardalor.GUI.Gis.ChannelsSelector
{
    /// <summary>
    /// Дерево каналов карты с датчиками и реле под их каналами; выбранный в дереве объект
    /// показывается на карте, а выбранный на карте выделяется в дереве.
    /// </summary>
    public sealed class ChannelsViewModel : IChannelsSelectorController, IDisposable
    {
        private readonly OverlaysController _overlaysController;
        private readonly ChannelsTreeBuilder _treeBuilder = new ChannelsTreeBuilder();
        private readonly Dictionary<Guid, CheckableTreeViewModel> _ioNodes = new Dictionary<Guid, CheckableTreeViewModel>();
        private bool _isSelectingFromMap;

        public ChannelsViewModel(OverlaysController overlaysController, IContentPermissionsProvider contentPermissionsProvider,
            SecObject rootSecObject, IExtendedTree channelsTree, IEnumerable<IoObjectModel> ios, ICollection<Guid> allowedChannels)
        {
            if (contentPermissionsProvider == null)
                throw new ArgumentNullException(nameof(contentPermissionsProvider));
            if (ios == null)
                throw new ArgumentNullException(nameof(ios));

            _overlaysController = overlaysController ?? throw new ArgumentNullException(nameof(overlaysController));
            IsConfigurationActionsEnabled = contentPermissionsProvider.IsConfigurationActionsEnabled;

            _treeBuilder.BuildChannelsTree(channelsTree, rootSecObject, allowedChannels.ToList());
            Listen(_treeBuilder.TopVisibleNode);

            foreach (IoObjectModel io in ios)
                TryAddIoToChannel(io.CreateIoChannelTreeItem());

            CreateIoCommand = new RelayCommand(o => RaiseForNode(o, NeedCreateIoOnChannel, node => (node as ChannelTreeViewModel)?.Description.Id));
            EditIoCommand = new RelayCommand(o => RaiseForNode(o, NeedEditIoOnChannel, node => (node.ModelContent as IoTreeViewModelContent)?.ObjectId));
        }

        public event EventHandler<Guid> NeedCreateIoOnChannel;

        public event EventHandler<Guid> NeedEditIoOnChannel;

        public bool IsConfigurationActionsEnabled { get; }

        public ChannelTreeViewModel TopVisibleNode => _treeBuilder.TopVisibleNode;

        public ICommand CreateIoCommand { get; }

        public ICommand EditIoCommand { get; }

        public void GoToCamera(Guid channelId)
        {
            SelectNode(FindChannelNode(channelId));
            _overlaysController.FocusObject(channelId);
        }

        public void TryAddIoToChannel(IoTreeViewModelContent ioChannelTreeItem)
        {
            if (ioChannelTreeItem == null || _ioNodes.ContainsKey(ioChannelTreeItem.ObjectId))
                return;

            ChannelTreeViewModel channelNode = FindChannelNode(ioChannelTreeItem.ChannelId);
            if (channelNode == null)
                return;

            var ioNode = new CheckableTreeViewModel { Header = ioChannelTreeItem.Name, ModelContent = ioChannelTreeItem, IsCheckable = false };
            channelNode.AddChild(ioNode);
            _ioNodes.Add(ioChannelTreeItem.ObjectId, ioNode);
            Listen(ioNode);
        }

        public void EditIo(IoTreeViewModelContent ioChannelTreeItem)
        {
            if (ioChannelTreeItem == null || !_ioNodes.TryGetValue(ioChannelTreeItem.ObjectId, out CheckableTreeViewModel ioNode))
                return;

            ioNode.Header = ioChannelTreeItem.Name;
            ioNode.ModelContent = ioChannelTreeItem;
        }

        public void RemoveIo(Guid ioId)
        {
            if (!_ioNodes.TryGetValue(ioId, out CheckableTreeViewModel ioNode))
                return;

            ioNode.PropertyChanged -= OnNodePropertyChanged;
            ioNode.Parent?.Children.Remove(ioNode);
            _ioNodes.Remove(ioId);
        }

        public void SelectElement(BaseObjectModel baseObjectModel)
        {
            switch (baseObjectModel)
            {
                case IoObjectModel io:
                    _ioNodes.TryGetValue(io.Id, out CheckableTreeViewModel ioNode);
                    SelectNode(ioNode);
                    break;
                case CameraObjectModel camera:
                    SelectNode(FindChannelNode(camera.ChannelId));
                    break;
            }
        }

        public void ClearSelection()
        {
            foreach (CheckableTreeViewModel node in AllNodes(TopVisibleNode))
                node.IsSelected = false;
        }

        public void Dispose()
        {
            foreach (CheckableTreeViewModel node in AllNodes(TopVisibleNode))
                node.PropertyChanged -= OnNodePropertyChanged;
            _ioNodes.Clear();
            _treeBuilder.Dispose();
        }

        private void SelectNode(CheckableTreeViewModel node)
        {
            if (node == null)
                return;

            _isSelectingFromMap = true;
            try
            {
                ClearSelection();
                for (CheckableTreeViewModel parent = node.Parent; parent != null; parent = parent.Parent)
                    parent.IsExpanded = true;
                node.IsSelected = true;
            }
            finally
            {
                _isSelectingFromMap = false;
            }
        }

        private ChannelTreeViewModel FindChannelNode(Guid channelId)
        {
            return AllNodes(TopVisibleNode).OfType<ChannelTreeViewModel>()
                .FirstOrDefault(node => node.TreeItemType == TreeItemType.Device && node.Description.Id == channelId);
        }

        private static IEnumerable<CheckableTreeViewModel> AllNodes(CheckableTreeViewModel node)
        {
            if (node == null)
                yield break;

            yield return node;
            foreach (CheckableTreeViewModel child in node.Children.ToList())
            {
                foreach (CheckableTreeViewModel descendant in AllNodes(child))
                    yield return descendant;
            }
        }

        private void Listen(CheckableTreeViewModel node)
        {
            foreach (CheckableTreeViewModel treeNode in AllNodes(node))
                treeNode.PropertyChanged += OnNodePropertyChanged;
        }

        private void OnNodePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var node = (CheckableTreeViewModel)sender;
            if (_isSelectingFromMap || e.PropertyName != nameof(CheckableTreeViewModel.IsSelected) || !node.IsSelected)
                return;

            if (node is ChannelTreeViewModel channelNode && channelNode.TreeItemType == TreeItemType.Device)
                _overlaysController.FocusObject(channelNode.Description.Id);
            else if (node.ModelContent is IoTreeViewModelContent io)
                _overlaysController.FocusObject(io.ObjectId);
        }

        private void RaiseForNode(object node, EventHandler<Guid> handler, Func<CheckableTreeViewModel, Guid?> getId)
        {
            var treeNode = node as CheckableTreeViewModel;
            Guid? id = treeNode == null ? null : getId(treeNode);
            if (IsConfigurationActionsEnabled && id.HasValue)
                handler?.Invoke(this, id.Value);
        }
    }
}
