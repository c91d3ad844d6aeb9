/*
 * Wraps AdditionalUtilsPanel in a tool panel button. The constructor validates dependencies,
 * builds the panel and forwards its missed-call and videowall events as the button's own. The base
 * class gets content from TryGetContentInternal and the visible tool count from
 * GetSidePanelButtonsCount, and size changes are pushed into the panel. Disposing the button
 * disposes the panel.
 */
using System;
using Gardalor.Archiving;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using GUISDK;
using Gardalor.GUI.ArchiveEpisodes;
using Gardalor.GUI.ArchiveMarks;
using Gardalor.GUI.Common;
using Gardalor.GUI.ReusableControls;
using GUISDK.Controls;
using GUISDK.GuiEngine;
using Localization;
using System.Windows;

namespace Gardalor.GUI
{
	internal class AdditionalUtilsPanelButton : ToolPanelButton
	{
		public event Action DoorphoneCallMissed;
		public event Action VideowallControllerOpened;
		
		public override bool CanUnselect
		{
			get { return true; }
		}
		public AdditionalUtilsPanel Panel { get; private set; }

		private readonly AdditionalUtilsPanel _settingPanel;
		private IToolPanelExternalData _externalData;

		public AdditionalUtilsPanelButton(
			IToolPanelExternalData externalData,
			ArchiveFramesReceiverFabric archiveFramesReceiverFabric,
			FrameDecodingService frameDecodingService,
			IChannelsConfigReader channelsConfigReader,
			IMultiServerConfigReader multiServerConfigReader,
			IArchiveEventsReader archiveEventsReader,
			IRtChannelsProvider rtChannelsProvider,
			IPluginClientToolSet pluginClientToolSet,
			IMonitorConfigProvider monitorConfigProvider,
			bool canBrowseVideowall,
			TimeZoneSettingsProvider timeZoneSettingsProvider,
			IArchiveExportService archiveExportService,
			IGridStateProvider gridStateProvider,
			IGridsController gridsController,
			IWindowPresenter windowPresenter,
			IArchiveViewerVmFactory archiveViewerVmFactory,
			IArchiveEpisodesGuiService archiveEpisodesGuiService) : base(Strings.GUI.ToolPanel.AdditionalPrograms, "Additionaly")
		{
			if (archiveFramesReceiverFabric == null) throw new ArgumentNullException("archiveFramesReceiverFabric");
			if (frameDecodingService == null) throw new ArgumentNullException("frameDecodingService");
			if (channelsConfigReader == null) throw new ArgumentNullException("channelsConfigReader");
			if (multiServerConfigReader == null) throw new ArgumentNullException("multiServerConfigReader");
			if (archiveEventsReader == null) throw new ArgumentNullException("archiveEventsReader");
			if (rtChannelsProvider == null) throw new ArgumentNullException("rtChannelsProvider");

			_externalData = externalData;

			if (_settingPanel == null)
			{
				_settingPanel = new AdditionalUtilsPanel(
					_externalData, 
					archiveFramesReceiverFabric, 
					channelsConfigReader, 
					multiServerConfigReader, 
					archiveEventsReader, 
					rtChannelsProvider, 
					pluginClientToolSet, 
					monitorConfigProvider,
					canBrowseVideowall,
					timeZoneSettingsProvider,
					archiveExportService,
					gridStateProvider,
					gridsController,
					windowPresenter,
					archiveViewerVmFactory,
					archiveEpisodesGuiService);
				_settingPanel.DoorphoneCallMissed += RaiseDoorphoneCallMissed;
			}
			// Panel and _settingPanel refer to the same instance.
			Panel = _settingPanel;
			
			ToolPanelSizeChanged += OnToolPanelSizeChanged;
			Panel.VideowallControllerOpened += RaiseVideowallControllerOpened;

			PlaceContentAboutButton = true;
		}

		/// <summary>
		/// Clears videowall subscribers and disposes the panel before base cleanup.
		/// </summary>
		public override void Dispose()
		{
			_externalData = null;
			VideowallControllerOpened = null;
			_settingPanel?.Dispose();

			base.Dispose();
		}

		/// <summary>
		/// Runs the base lookup first and returns any ContentInstance it has; otherwise the panel
		/// is the content.
		/// </summary>
		protected override IUndockableContent TryGetContentInternal()
		{
			base.TryGetContentInternal();
			if (ContentInstance != null)
				return ContentInstance;

			return Panel;
		}

		/// <summary>
		/// Only visible tools count, e.g. 4 when four of the panel's buttons are Visible.
		/// </summary>
		protected override int GetSidePanelButtonsCount()
		{
			return Panel.AdditionalProgramsCount;
		}

		/// <summary>
		/// Keeps the panel buttons' minimized state in step with the tool panel.
		/// </summary>
		private void OnToolPanelSizeChanged(object o, ToolPanelSizeChangedEventArgs toolPanelSizeChangedEventArgs)
		{
			var isMinimized = toolPanelSizeChangedEventArgs.IsMinimized;
			Panel.UpdateSize(isMinimized);
		}

		private void RaiseDoorphoneCallMissed()
		{
			DoorphoneCallMissed?.Invoke();
		}

		private void RaiseVideowallControllerOpened()
		{
			VideowallControllerOpened?.Invoke();
		}
	}
}
