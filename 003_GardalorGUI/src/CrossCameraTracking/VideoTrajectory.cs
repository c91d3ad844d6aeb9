using System;
using System.Windows;
using System.Windows.Controls;
using Gardalor.ClientServer.ClientLib;
using Gardalor.Config;
using GUISDK;

namespace Gardalor.GUI.CrossCameraTracking
{
    /// <summary>
    /// Видеотраектория: сверху участки пути по планам, под ними ролик выбранных объектов.
    /// </summary>
    internal class VideoTrajectory : UserControl, ICloseableContent, IDisposable
    {
        private readonly IFrameDecodingService _frameDecodingService;
        private readonly IArchiveFramesReceiverFabric _archiveFramesReceiverFabric;
        private readonly IClientLibServicesFabric _clientLibServicesFabric;
        private readonly IChannelNameProvider _channelNameProvider;
        private readonly IChannelsConfigReader _channelsConfigReader;
        private readonly IMultiServerConfigReader _multiServerConfigReader;
        private readonly DockPanel _root = new DockPanel();
        private CrossCameraTrackingVideoView _videoView;

        public event Action Closed;

        public VideoTrajectory(IFrameDecodingService frameDecodingService, IArchiveFramesReceiverFabric archiveFramesReceiverFabric,
            IClientLibServicesFabric clientLibServicesFabric, IChannelNameProvider channelNameProvider, IChannelsConfigReader channelsConfigReader,
            IMultiServerConfigReader multiServerConfigReader)
        {
            _frameDecodingService = frameDecodingService;
            _archiveFramesReceiverFabric = archiveFramesReceiverFabric;
            _clientLibServicesFabric = clientLibServicesFabric;
            _channelNameProvider = channelNameProvider;
            _channelsConfigReader = channelsConfigReader;
            _multiServerConfigReader = multiServerConfigReader;
            Content = _root;
            DataContextChanged += OnDataContextChanged;
        }

        public bool TryClose()
        {
            return true;
        }

        public void Dispose()
        {
            Closed = null;
            _videoView?.Dispose();
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var viewModel = DataContext as VideoTrajectoryVm;
            _root.Children.Clear();
            _videoView?.Dispose();
            _videoView = null;
            if (viewModel == null || viewModel.ArchiveIntervals.Count == 0)
                return;

            var history = new VideoTrajectoryHistory { DataContext = viewModel.History, Height = 180 };
            DockPanel.SetDock(history, Dock.Top);
            _root.Children.Add(history);
            _videoView = new CrossCameraTrackingVideoView(_frameDecodingService, _archiveFramesReceiverFabric, _clientLibServicesFabric,
                viewModel.ArchiveIntervals, _channelNameProvider, _channelsConfigReader, _multiServerConfigReader);
            _root.Children.Add(_videoView);
        }
    }
}
