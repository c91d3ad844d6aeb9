using System;
using Gardalor.Config;
using Gardalor.GUI.Common.ClientConfig;
using Gardalor.GUI.LocalViews;
using Gardalor.GUI.PlansViewer;
using Gardalor.RealTimeFrameProviding;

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

        public PlansBrowserViewModel PlansBrowserViewModel => _plansBrowserViewModel ?? (_plansBrowserViewModel = new PlansBrowserViewModel(
            _rtChannelsProvider, _commonConfigReader, _pluginClientToolSet, _clientConfigsProvider, _guardController, _channelsInViewController));

        public PlansWindow GetPlanWindow(Guid selectedChannel)
        {
            if (selectedChannel != Guid.Empty)
                PlansBrowserViewModel.PlansSelectorVm.SelectPlanWithCamera(selectedChannel);

            return _plansWindow ?? (_plansWindow = new PlansWindow(PlansBrowserViewModel));
        }

        public void Dispose()
        {
            _plansWindow = null;
            _plansBrowserViewModel = null;
        }
    }
}
