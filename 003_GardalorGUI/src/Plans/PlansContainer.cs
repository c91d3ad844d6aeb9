using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Gardalor.Config;
using Gardalor.GUI.Common.ClientConfig;
using Gardalor.GUI.Grids;
using Gardalor.GUI.LocalViews;
using Gardalor.GUI.PlansViewer;
using Gardalor.RealTimeFrameProviding;
using GUISDK;
using GUISDK.Helpers;

namespace Gardalor.GUI.Plans
{
    /// <summary> Создаёт окно планов один раз и открывает в нём план с выбранной камерой </summary>
    internal sealed class PlansContainer : IDisposable
    {
        private readonly ICommonConfigReader _commonConfigReader;
        private readonly IPluginClientToolSet _pluginClientToolSet;
        private readonly IRtChannelsProvider _rtChannelsProvider;
        private readonly IClientConfigsProvider _clientConfigsProvider;
        private readonly GuardController _guardController;
        private readonly IChannelsInViewController _channelsInViewController;
        private PlansBrowserViewModel _plansBrowserViewModel;
        private PlansWindow _plansWindow;

        public PlansContainer(
            ICommonConfigReader commonConfigReader,
            IPluginClientToolSet pluginClientToolSet,
            DecodedVideoProvider decodedVideoProvider,
            IRtChannelsProvider rtChannelsProvider,
            IClientConfigsProvider clientConfigsProvider,
            GuardController guardController,
            IChannelsInViewController channelsInViewController)
        {
            _commonConfigReader = commonConfigReader;
            _pluginClientToolSet = pluginClientToolSet;
            _rtChannelsProvider = rtChannelsProvider;
            _clientConfigsProvider = clientConfigsProvider;
            _guardController = guardController;
            _channelsInViewController = channelsInViewController;
        }

        /// <summary> Кнопку мыши отпустили над камерой на плане </summary>
        public event EventHandler<Guid> CameraMouseButtonUp;

        public PlansBrowserViewModel PlansBrowserViewModel => _plansBrowserViewModel ?? (_plansBrowserViewModel = new PlansBrowserViewModel(
            _rtChannelsProvider, _commonConfigReader, _pluginClientToolSet, _clientConfigsProvider, _guardController, _channelsInViewController));

        public PlansWindow GetPlanWindow(Guid selectedChannel)
        {
            if (selectedChannel != Guid.Empty)
                PlansBrowserViewModel.PlansSelectorVm.SelectPlanWithCamera(selectedChannel);

            if (_plansWindow == null)
            {
                _plansWindow = new PlansWindow(PlansBrowserViewModel);
                _plansWindow.PlanViewer.AddHandler(UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler(OnPlanViewerMouseLeftButtonUp), true);
                _plansWindow.PlanViewer.CameraDoubleClicked += OnPlanViewerCameraDoubleClicked;
            }
            return _plansWindow;
        }

        public void SelectCamerasOnPlans(Guid channelId)
        {
            var planViewer = _plansWindow?.PlanViewer;
            if (planViewer == null)
                return;

            foreach (var camera in planViewer.GetAllCamerasFromPlan().Where(camera => camera.ChannelId == channelId))
                planViewer.SelectCamera(camera);
        }

        public void UnSelectCamerasOnPlans()
        {
            _plansWindow?.PlanViewer.ClearSelection();
        }

        private void OnPlanViewerMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var camera = AncestorHelper.FindAncestor<TitledCameraOnPlanUserControl>(e.OriginalSource as DependencyObject);
            if (camera == null)
                return;

            var planViewer = (PlanViewer)sender;
            var pickedCameras = planViewer.SelectedCameras.ToList();
            CameraMouseButtonUp?.Invoke(this, camera.ChannelId);
            pickedCameras.ForEach(planViewer.SelectCamera);
        }

        private void OnPlanViewerCameraDoubleClicked(object sender, Guid channelId)
        {
            var gridsProvider = ServiceLocator.GetInstance().GetService<GridsProvider>();
            var secChannel = _commonConfigReader.GetCommonConfig().ChannelsConfig.GetChannel(channelId);
            if (secChannel == null || gridsProvider.GridConfigsProvider.IsRealtimeForbidden(channelId))
                return;

            var viewer = (RtViewer)PlansBrowserViewModel.PlanViewerViewModel.CreatePlanViewer(channelId);
            viewer.Initialize(gridsProvider.CreateRtViewerInitParams(
                secChannel, _rtChannelsProvider.GetRealTimeCameraChannel(channelId)));
            viewer.GoToChannel(channelId);
            var window = new Window
            {
                Title = secChannel.Name,
                Content = viewer,
                Width = 640,
                Height = 480,
                ShowInTaskbar = false,
                Owner = AncestorHelper.FindActiveWindow()
            };
            window.Closed += (s, e) => viewer.Dispose();
            window.Show();
        }

        public void Dispose()
        {
            _plansWindow = null;
            _plansBrowserViewModel = null;
        }
    }
}
