using System;
using Gardalor.Config;
using Gardalor.GUI.PlansViewer;

namespace Gardalor.GUI.Plans
{
    public partial class PlansWindow
    {
        private readonly PlansBrowserViewModel _viewModel;

        internal PlansWindow(PlansBrowserViewModel viewModel)
        {
            _viewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));

            InitializeComponent();
            DataContext = viewModel;

            PlanViewer.SelectedCameras = viewModel.PlanViewerViewModel.SelectedCameras;
            viewModel.PlansSelectorVm.SelectedPlanChanged += (s, e) => ShowSelectedPlan();
            ShowSelectedPlan();
        }

        internal void ShowSelectedPlan()
        {
            var plan = _viewModel.PlansSelectorVm.SelectedPlan;
            if (plan == null)
                return;

            var channelsConfig = _viewModel.CommonConfigReader.GetCommonConfig().ChannelsConfig;
            PlanViewer.ShowPlan(plan, channelId => channelsConfig.GetChannel(channelId)?.Name ?? string.Empty);
        }
    }
}
