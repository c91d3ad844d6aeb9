/*
 * Builds the view models behind the plans browser. PlansBrowserViewModel reads the common config
 * once and hands its plan list to both the field-of-view plugin browser and the plans selector.
 * The plan viewer model receives the channel, client-config, guard and view-controller services
 * instead. It keeps an observable list of selected camera controls and can create a real-time
 * viewer already positioned on one channel. When its command runs, it sends the selected cameras'
 * channel ids to the view controller.
 */
namespace Gardalor.GUI.PlansViewer
{
	using Gardalor.Config;
	using Gardalor.GUI.Common.ClientConfig;
	using Gardalor.GUI.LocalViews;
	using Gardalor.GUI.Plans;
	using Gardalor.RealTimeFrameProviding;
	using GUISDK;
	using GUISDK.Helpers;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	internal class FieldOfViewPluginsBrowserViewModel : BaseViewModel
	{
		/// <summary>
		/// Only stores its arguments; the plan list is the same instance that PlansBrowserViewModel
		/// took from the common config.
		/// </summary>
		public FieldOfViewPluginsBrowserViewModel
		(
			IPluginClientToolSet pluginClientToolSet,
			IRtChannelsProvider rtChannelsProvider,
			IList<SecPlan> plans
		)
		{
			this.RtChannelsProvider = rtChannelsProvider;
			this.PluginClientToolSet = pluginClientToolSet;
			this.Plans = plans;
		}

		public IList<SecPlan> Plans { get; }

		public IPluginClientToolSet PluginClientToolSet { get; }

		public IRtChannelsProvider RtChannelsProvider { get; }
	}

	internal class PlansBrowserViewModel
	{
		public PlansBrowserViewModel(
			IRtChannelsProvider rtChannelsProvider,
			ICommonConfigReader commonConfigReader,
			IPluginClientToolSet pluginClientToolSet,
			IClientConfigsProvider clientConfigsProvider,
			GuardController guardController,
			IChannelsInViewController channelsInViewController)
		{
			if(rtChannelsProvider == null)
				throw new ArgumentNullException("rtChannelsProvider");
			if(commonConfigReader == null)
				throw new ArgumentNullException("commonConfigReader");
			if(pluginClientToolSet == null)
				throw new ArgumentNullException("pluginClientToolSet");
			if (clientConfigsProvider == null)
				throw new ArgumentNullException("clientConfigsProvider");
			if (guardController == null)
				throw new ArgumentNullException("guardController");

			this.CommonConfigReader = commonConfigReader;

			// Read once here, and the same Plans list instance then goes to both the plugin
			// browser and the selector.
			var commonConfig = commonConfigReader.GetCommonConfig();
			var plans = commonConfig.Plans;
			this.PlanViewerViewModel = new PlanViewerViewModel(rtChannelsProvider, clientConfigsProvider, guardController, channelsInViewController);
			this.FieldOfViewPluginsBrowserViewModel = new FieldOfViewPluginsBrowserViewModel(pluginClientToolSet, rtChannelsProvider, plans);
			this.PlansSelectorVm = new PlansSelectorVm(plans);
		}

		public PlanViewerViewModel PlanViewerViewModel { get; }

		public FieldOfViewPluginsBrowserViewModel FieldOfViewPluginsBrowserViewModel { get; }

		public PlansSelectorVm PlansSelectorVm { get; }

		public ICommonConfigReader CommonConfigReader { get; }
	}

	internal class PlanViewerViewModel : BaseViewModel
	{
		private readonly IChannelsInViewController _channelsInViewController;

		/// <summary>
		/// Not assigned by the constructor; CreatePlanViewer passes it to each new RtViewer, so it
		/// must be set before that call.
		/// </summary>
		[InjectableField]
		private readonly ITimeZoneSettingsProvider _timeZoneSettingsProvider;

		public PlanViewerViewModel(IRtChannelsProvider rtChannelsProvider, IClientConfigsProvider clientConfigsProvider, GuardController guardController, IChannelsInViewController channelsInViewController)
		{
			this._channelsInViewController = channelsInViewController;
			this.GuardController = guardController;
			this.RtChannelsProvider = rtChannelsProvider;
			this.ClientConfigsProvider = clientConfigsProvider;

			// Starts empty; OpenCamerasInOptimizedGrid uses whatever controls are in this
			// collection at the moment the command runs.
			this.SelectedCameras = new System.Collections.ObjectModel.ObservableCollection<TitledCameraOnPlanUserControl>();
			OpenCamerasInOptimizedGridCommand = new RelayCommand(OpenCamerasInOptimizedGrid);
		}

		public IRtChannelsProvider RtChannelsProvider { get; }

		public IClientConfigsProvider ClientConfigsProvider { get; }

		public GuardController GuardController { get; }

		public System.Windows.Input.ICommand OpenCamerasInOptimizedGridCommand { get; }

		public System.Collections.ObjectModel.ObservableCollection<TitledCameraOnPlanUserControl> SelectedCameras
		{
			get { return NotifyPropertyGet(() => SelectedCameras); }
			set { NotifyPropertySet(() => SelectedCameras, value); }
		}

		public bool IsContexMenuEnabled
		{
			get { return NotifyPropertyGet(() => IsContexMenuEnabled); }
			set { NotifyPropertySet(() => IsContexMenuEnabled, value); }
		}

		/// <summary>
		/// Creates a new RtViewer on every call, initializes it with the time-zone provider before
		/// moving it to the channel, and returns it through its VideoViewer type.
		/// </summary>
		public VideoViewer CreatePlanViewer(Guid channelId)
		{
			var planViewerControl = new RtViewer();
			planViewerControl.Initialize(new RtViewerInitParams(_timeZoneSettingsProvider));
			planViewerControl.GoToChannel(channelId);
			return planViewerControl;
		}

		/// <summary>
		/// Collects channel ids in selection order; with no selected cameras it returns without
		/// calling the view controller. The command parameter is not used.
		/// </summary>
		private void OpenCamerasInOptimizedGrid(object obj)
		{
			var channelsIds = SelectedCameras.Select(c => c.ChannelId).ToList();
			if (!channelsIds.Any())
				return;

			_channelsInViewController.SetChannelsInOptimalView(channelsIds);
		}
	}
}
