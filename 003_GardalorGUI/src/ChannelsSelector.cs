using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using GUISDK;

namespace Gardalor.GUI
{
    public class ChannelsSelector : UserControl, IDisposable
    {
        private readonly ExtendedTree _tree = new ExtendedTree();
        private readonly CheckableChannelTreeBuilder _channelsTreeBuilder = new CheckableChannelTreeBuilder();
        private IChannelsProvider _channelsProvider;

        public ChannelsSelector()
        {
            Content = _tree;
            DataContextChanged += (sender, e) => BuildTree();
            IsVisibleChanged += (sender, e) => CheckSelectedChannels();
        }

        public IChannelsProvider ChannelsProvider
        {
            get { return _channelsProvider; }
            set
            {
                _channelsProvider = value;
                _channelsProvider.ChannelsConfigChanged += CheckSelectedChannels;
                BuildTree();
            }
        }

        public List<Guid> GetSelectedChannels()
        {
            return _channelsTreeBuilder.GetCheckedChannelsGuids();
        }

        public void Dispose()
        {
            _channelsTreeBuilder.Dispose();
        }

        private void BuildTree()
        {
            var viewModel = DataContext as ChannelsSelectorViewModel;
            if (viewModel?.RootSecObjectDescription == null || _channelsProvider == null)
            {
                return;
            }

            _channelsTreeBuilder.BuildChannelsTree(_tree, viewModel.RootSecObjectDescription, _channelsProvider.GetAllowedChannels(), false);
            _channelsTreeBuilder.SetCheckedChannelsByGuid(_channelsProvider.GetSelectedChannels());
            _channelsTreeBuilder.ExpandAllTree(true);
            _tree.AfterInitializeTree();
        }

        private void CheckSelectedChannels()
        {
            if (IsVisible && _channelsProvider != null)
                _channelsTreeBuilder.SetCheckedChannelsByGuid(_channelsProvider.GetSelectedChannels());
        }
    }
}
