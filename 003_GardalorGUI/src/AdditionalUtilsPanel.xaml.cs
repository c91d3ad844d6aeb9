/*
 * Builds the side panel of additional tools. Construction creates the built-in tool buttons and
 * sets each one's visibility from user rights, configuration and login mode. It then appends
 * buttons for client plugin menu items whose plugins are attached to some channel, and adds all of
 * them to Panel. Most button handlers first raise Closed so the owner can close the panel, then
 * open their own window or dialog or raise an event for the owner. The episode journal window and
 * its view model live in fields, so a second click reactivates the open window instead of building
 * another.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Gardalor.Archiving;
using Gardalor.ClientServer.Messenger;
using Gardalor.Config;
using Gardalor.GUI.ArchiveEpisodes;
using Gardalor.GUI.ArchiveMarks;
using Gardalor.GUI.Common;
using Gardalor.GUI.ReusableControls;
using GUISDK;
using GUISDK.Controls;
using GUISDK.GuiEngine;
using GUISDK.Helpers;
using GUISDK.SidePanel;
using GUISDK.Styles;
using Localization;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.GUI
{
	public partial class AdditionalUtilsPanel : ICloseableContent, IUndockableContent
	{
		/// <summary>
		/// Forwarded from the doorphone controller's own missed-call event, which is wired only
		/// when a doorphone is available.
		/// </summary>
		public event Action DoorphoneCallMissed;

		/// <summary>
		/// Raised before a tool opens so the owner can close the panel; the messenger button is
		/// subscribed to it directly.
		/// </summary>
		public event Action Closed;

		public event Action Undocked;

		public event Action VideowallControllerOpened;

		/// <summary>
		/// Always false, matching Undock, which throws.
		/// </summary>
		public bool IsUndockable
		{
			get { return false; }
		}

		/// <summary>
		/// Counts non-null panel buttons that are Visible, so collapsed built-ins are excluded;
		/// e.g. seven built-ins with three collapsed plus two plugin buttons gives 6.
		/// </summary>
		internal int AdditionalProgramsCount
		{
			get
			{
				int count = 0;
				foreach (ISidePanelButton button in Panel.Buttons)
				{
					if (button != null)
						if ((button as ToolPanelButton).Visibility == Visibility.Visible)
							++count;
				}

				return count;
			}
		}

		/// <summary>
		/// Switches the guard button between Visible and Collapsed; if the button does not exist,
		/// reads give false and writes are ignored.
		/// </summary>
		internal bool GuardButtonEnabled
		{
			get { return _guardButton != null && _guardButton.Visibility == Visibility.Visible; }
			set
			{
				if (_guardButton != null)
					_guardButton.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
			}
		}

		private readonly ArchiveFramesReceiverFabric _archiveFramesReceiverFabric;
		private readonly IChannelsConfigReader _channelsConfigReader;
		private readonly IMultiServerConfigReader _multiServerConfigReader;
		private readonly IArchiveEventsReader _archiveEventsReader;
		private readonly IRtChannelsProvider _rtChannelsProvider;
		private readonly IPluginClientToolSet _pluginClientToolSet;
		private readonly IMonitorConfigProvider _monitorConfigProvider;
		private readonly bool _canBrowseVideowall;
		private readonly TimeZoneSettingsProvider _timeZoneSettingsProvider;
		private readonly IArchiveExportService _archiveExportService;
		private readonly IGridStateProvider _gridStateProvider;
		private readonly IGridsController _gridsController;
		private readonly IWindowPresenter _windowPresenter;

		private readonly IArchiveViewerVmFactory _archiveViewerVmFactory;
		private readonly IArchiveEpisodesGuiService _archiveEpisodesGuiService;
		/// <summary>
		/// Not readonly because Dispose clears it.
		/// </summary>
		private IToolPanelExternalData _externalData;
		private ToolPanelButton _archiveExportButton;
		private ToolPanelButton _doorphoneButton;
		private MessengerButton _messengerButton;
		private ToolPanelButton _guardButton;
		private ToolPanelButton _archiveMarksButton;
		private DoorphoneController _doorphoneController;
		private ToolPanelButton _videowallButton;
		private ToolPanelButton _archiveEpisodeJournalButton;
		private ArchiveEpisodeJournalVm _archiveEpisodeJournalVm;

		/// <summary>
		/// Null means no journal window is open, which ArchiveEpisodeButtonOnSelected uses to
		/// choose between building a window and activating the existing one.
		/// </summary>
		private McStyledWindow _wnd;
		/// <summary>
		/// Set when the journal opens and cleared when it closes, so RaiseEpisodeServiceErrorInfo
		/// only reaches a live view model.
		/// </summary>
		private bool _isArchiveEpisodeJournalOpen;

		internal AdditionalUtilsPanel(
			IToolPanelExternalData externalData,
			ArchiveFramesReceiverFabric archiveFramesReceiverFabric,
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
			IArchiveEpisodesGuiService archiveEpisodesGuiService)
		{
			// Only these five dependencies are null-checked; the rest are stored as given.
			if (archiveFramesReceiverFabric == null) throw new ArgumentNullException("archiveFramesReceiverFabric");
			if (channelsConfigReader == null) throw new ArgumentNullException("channelsConfigReader");
			if (multiServerConfigReader == null) throw new ArgumentNullException("multiServerConfigReader");
			if (archiveEventsReader == null) throw new ArgumentNullException("archiveEventsReader");
			if (rtChannelsProvider == null) throw new ArgumentNullException("rtChannelsProvider");

			// Must precede Initialize, which adds buttons to the XAML-defined Panel.
			InitializeComponent();

			_externalData = externalData;
			_archiveFramesReceiverFabric = archiveFramesReceiverFabric;
			_channelsConfigReader = channelsConfigReader;
			_multiServerConfigReader = multiServerConfigReader;
			_archiveEventsReader = archiveEventsReader;
			_rtChannelsProvider = rtChannelsProvider;
			_pluginClientToolSet = pluginClientToolSet;
			_monitorConfigProvider = monitorConfigProvider;
			_canBrowseVideowall = canBrowseVideowall;
			_timeZoneSettingsProvider = timeZoneSettingsProvider;
			_archiveExportService = archiveExportService;
			_gridStateProvider = gridStateProvider;
			_gridsController = gridsController;
			_windowPresenter = windowPresenter;
			_archiveEpisodesGuiService = archiveEpisodesGuiService;
			_archiveViewerVmFactory = archiveViewerVmFactory;
			// Runs last because button creation reads the fields assigned above.
			Initialize();
		}
			
		/// <summary>
		/// Never vetoes closing.
		/// </summary>
		public bool TryClose()
		{
			return true;
		}

		public void Undock(Window owner)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Pushes the minimized state to every button, plugin buttons included.
		/// </summary>
		public void UpdateSize(bool isMinimized)
		{
			foreach (ISidePanelButton button in Panel.Buttons)
			{
				button.IsMinimized = isMinimized;
			}
		}

		public void Dispose()
		{
			// The empty using disposes the controller when it exists; it stays null when no
			// doorphone was available, and a using on null does nothing.
			using (_doorphoneController) { }

			// Clearing the events stops later raises from reaching the owner after disposal.
			Closed = null;
			Undocked = null;
			VideowallControllerOpened = null;
			_externalData = null;
			_messengerButton.Dispose();
		}

		public void OpenDoorphoneLog()
		{
			DoorphoneButtonOnSelectedByUser();
		}

		/// <summary>
		/// An episode service error is shown only while the journal is open; otherwise it is
		/// dropped.
		/// </summary>
		public void RaiseEpisodeServiceErrorInfo()
		{
			if (_isArchiveEpisodeJournalOpen)
			{
				_archiveEpisodeJournalVm.ShowEpisodeServiceError();
			}
		}

		/// <summary>
		/// Null-conditional calls tolerate the messenger button not yet existing.
		/// </summary>
		internal void AddNewMessageToMessenger(Message message)
		{
			_messengerButton?.AddNewMessageToMessenger(message);
		}

		internal void ConfirmMessageInMessenger(Guid messageId, Guid receiverId)
		{
			_messengerButton?.ConfirmMessageInMessenger(messageId, receiverId);
		}

		internal void ManuallyShowMessengerButton()
		{
			_messengerButton?.ShowMessengerWindow();
		}

		private void Initialize()
		{
			ButtonsInitialize();

			// Plugin menu items come from the process-wide registry.
			var menuItems = ClientPluginsRegistry.GetInstance().MenuItems;
			var moduleButtons = GetModuleButtons(menuItems);

			foreach (var item in moduleButtons)
			{
				// Each lambda passes its own button to OnButtonSelectedByUser.
				var toolPanelButton = item;

				item.SelectedByUser += () => OnButtonSelectedByUser(toolPanelButton);
			}

			// This order is the order in the panel: built-ins first, plugin buttons after;
			// collapsed buttons are added too.
			var buttons = new List<ToolPanelButton>
			{
				_archiveExportButton,
				_doorphoneButton,
				_messengerButton,
				_guardButton,
				_archiveMarksButton,
				_archiveEpisodeJournalButton,
				_videowallButton
			};
			buttons.AddRange(moduleButtons);

			foreach (var button in buttons)
			{
				Panel.AddButton(button, Panel);
			}
		}

		private void OnButtonSelectedByUser(ToolPanelButton toolPanelButton)
		{
			RaiseClose();

			// Only plugin buttons own a window; for other types selection just closes the panel.
			var buttonWithWindow = toolPanelButton as PluginToolPanelButton;

			buttonWithWindow?.ShowWindow();
		}

		private void VideoWallButtonOnSelected()
		{
			RaiseClose();
			VideowallControllerOpened?.Invoke();
		}

		private void ArchiveEpisodeButtonOnSelected()
		{
			RaiseClose();
			
			// Set on the reactivate path as well as on first opening.
			this._isArchiveEpisodeJournalOpen = true;
			// A fresh view model is made for each opening, since closing resets _wnd to null.
			if (_wnd == null)
				_archiveEpisodeJournalVm = new ArchiveEpisodeJournalVm(
					_archiveViewerVmFactory,
					_archiveEpisodesGuiService);
			
			
			if (_wnd == null)
			{
				var journal = new ArchiveEpisodesJournal();
				journal.DataContext = _archiveEpisodeJournalVm;
				_wnd = new McStyledWindow()
				{
					MinWidth = _windowPresenter.MinWidth, 
					MinHeight = _windowPresenter.MinHeight, 
					WindowState = WindowState.Maximized, 
					Content = journal,
					Title = Strings.GUI.ToolPanel.ArchiveEpisodes,
					Owner = AncestorHelper.FindActiveWindow()
				};
				
				_wnd.Closing += OnClosingArchiveEpisodeJournal;
				// The journal window cannot be minimized.
				_wnd.SetValue(WindowStyleDependencyObject.MinimizeEnabledProperty, false);

				_wnd.Show();
			}
			else
			{
				_wnd?.Activate();
			}
		}

		/// <summary>
		/// Unsubscribes, disposes disposable content, returns focus to the owner and resets _wnd
		/// and the flag, so the next click builds a new window and view model.
		/// </summary>
		private void OnClosingArchiveEpisodeJournal(object sender, CancelEventArgs e)
		{
			_wnd.Closing -= OnClosingArchiveEpisodeJournal;
			(_wnd.Content as IDisposable)?.Dispose();
			_wnd.Owner.Activate();
			_wnd = null;
			e.Cancel = false;
			this._isArchiveEpisodeJournalOpen = false;
		}

		private void RaiseDoorphoneCallMissed()
		{
			DoorphoneCallMissed?.Invoke();
		}

		private void ButtonsInitialize()
		{
			_archiveExportButton = new ToolPanelButton(Strings.GUI.AviConverter.WindowTitle, "ArchiveExport");
			_doorphoneButton = new ToolPanelButton(Strings.GUI.DoorphoneLog.DoorphoneLogCaption, "Intercom");
			_messengerButton = new MessengerButton(_externalData, _monitorConfigProvider);
			var isUnionUser = _externalData.CurrentUser.IsUnionUser;
			bool isSso = Support.AuthBase.GetAuthenticationMode() == AuthenticationMode.Sso;
			// Visible only with journal access, the archive service enabled, a non-union user and
			// a non-SSO login; e.g. an SSO session hides it even when access is granted.
			_archiveEpisodeJournalButton = new ToolPanelButton(
				Strings.GUI.ToolPanel.ArchiveEpisodes, 
				"ArchiveEpisodes")
			{
				Visibility = _externalData.CanAccessArchiveEpisodes
							 && _externalData.ArchiveServiceSettings.IsArchiveServiceEnabled
							 && !isUnionUser && !isSso ? Visibility.Visible : Visibility.Collapsed
			};

			// Starts visible; GuardButtonEnabled can collapse it later.
			_guardButton = new ToolPanelButton(Strings.GUI.ToolPanel.Guard, "Security");
			_archiveMarksButton = new ToolPanelButton(Strings.GUI.ArchiveMarksViewer.Title, "Archivemark")
			{
				Visibility = _externalData.CanAccessArchiveMarks ? Visibility.Visible : Visibility.Collapsed
			};

			var doorphoneAvailable = _externalData.DoorphoneAvaliable;

			_doorphoneButton.Visibility = doorphoneAvailable ? Visibility.Visible : Visibility.Collapsed;
			// The controller exists only with a doorphone, so missed-call events are forwarded
			// only then.
			if (doorphoneAvailable)
			{
				_doorphoneController = new DoorphoneController(
					_externalData, 
					_archiveFramesReceiverFabric, 
					_channelsConfigReader, 
					_multiServerConfigReader, 
					_rtChannelsProvider);
				_doorphoneController.DoorphoneCallMissed += RaiseDoorphoneCallMissed;
			}
			var archiveExportAvailable = _externalData.GuardController.ClientConfigsProvider.ArchiveExportAvailable;
			_archiveExportButton.Visibility = archiveExportAvailable
				? Visibility.Visible
				: Visibility.Collapsed;

			
			_videowallButton = new ToolPanelButton(Strings.GUI.Videowall.Controller, "WallControl")
			{
				Visibility = _canBrowseVideowall ? Visibility.Visible : Visibility.Collapsed
			};

			_archiveExportButton.SelectedByUser += ArchiveExportButtonOnSelectedByUser;

			_doorphoneButton.SelectedByUser += DoorphoneButtonOnSelectedByUser;

			_guardButton.SelectedByUser += GuardButtonOnSelectedByUser;

			_archiveMarksButton.SelectedByUser += OnSelectedByUserArchiveMarks;

			// The messenger has no handler here; selecting it only raises Closed.
			_messengerButton.SelectedByUser += RaiseClose;

			_videowallButton.SelectedByUser += VideoWallButtonOnSelected;

			_archiveEpisodeJournalButton.SelectedByUser += ArchiveEpisodeButtonOnSelected;
		}

		/// <summary>
		/// Gathers the distinct analyst and event processor ids attached to any security channel. A
		/// menu item is kept only if its attached ids overlap that set, its type instantiates as
		/// IClientPluginMenuItem and it reports active plugins. E.g. an item attached to ids A and
		/// B is kept when some channel lists B.
		/// </summary>
		private ToolPanelButton[] GetModuleButtons(Dictionary<Guid, ClientPluginDescriptions.MenuItemDescription> menuItems)
		{
			var ret = new List<ToolPanelButton>();

			var availPlugins = new List<Guid>();

			foreach (var channel in _channelsConfigReader.SecChannels)
			{
				foreach (var id in channel.AttachedAnalysts)
				{
					if (!availPlugins.Contains(id))
					{
						availPlugins.Add(id);
					}
				}

				foreach (var id in channel.AttachedEventProcessors)
				{
					if (!availPlugins.Contains(id))
					{
						availPlugins.Add(id);
					}
				}
			}

			foreach (var smi in menuItems.Values)
			{
				// Each item is tried separately, so an exception from one is passed to
				// ExceptionHandler and the rest still load.
				try
				{
					var addItem = false;
					// Null or empty AttachedPluginIds leaves addItem false and skips the item.
					if (smi.AttachedPluginIds != null)
					{
						if (smi.AttachedPluginIds.Count != 0)
						{
							if (smi.AttachedPluginIds.Any(id => availPlugins.Contains(id)))
							{
								addItem = true;
							}
						}
					}

					if (!addItem)
					{
						continue;
					}

					// Types that do not implement IClientPluginMenuItem are skipped silently.
					if (!(Activator.CreateInstance(smi.MenuItemType) is IClientPluginMenuItem item))
					{
						continue;
					}

					if (!item.HasActivePlugins(_pluginClientToolSet))
					{
						continue;
					}

					var button = new PluginToolPanelButton(item, _pluginClientToolSet);

					ret.Add(button);
				}
				catch (Exception ex)
				{
					ExceptionHandler.HandleException(ex, string.Empty);
				}
			}

			return ret.ToArray();
		}

		private void OnSelectedByUserArchiveMarks()
		{
			RaiseClose();
			
			var clientConfigsProvider = _externalData.GuardController.ClientConfigsProvider;
			IChannelNameProvider channelNameProvider = new ChannelNameProvider(clientConfigsProvider.ChannelsConfig);

			// The creator is disposed once the dialog call returns; the callback shows a found
			// mark in the grid only when the controller is a GridsController.
			using (var creator = ArchiveMarksCreator.Create(
				clientConfigsProvider, 
				_archiveFramesReceiverFabric, 
				_channelsConfigReader, 
				_multiServerConfigReader, 
				channelNameProvider, 
				_archiveEventsReader,
				_externalData.ArchiveIntervalsProvider,
				_timeZoneSettingsProvider,
				(channelId, time) => (_gridsController as GridsController)?.ShowInteractiveSearchResult(channelId, time, new Rect())))
			{
				_windowPresenter.ShowCloseableContentDialog(
					creator, 
					Strings.GUI.ArchiveMarksViewer.Title, 
					ResizeMode.CanResize, 
					SizeToContent.Manual, 
					1024, 
					768, 
					WindowState.Normal);
			}
		}

		private void GuardButtonOnSelectedByUser()
		{
			RaiseClose();

			UsageStatistics.RegisterEvent("OpenGuardWindowFromMainPanel");

			var settingsControl = new GuardSettingsControl(
				_externalData.GuardController, 
				_externalData,
				_timeZoneSettingsProvider);

			// Initialize must run before the dialog is shown; the control is disposed when the
			// dialog call returns.
			using (settingsControl)
			{
				settingsControl.Initialize(_externalData.RootSecObject);
				_windowPresenter.ShowCloseableContentDialog(
					settingsControl, 
					Strings.GUI.ToolPanel.Guard);
			}
		}

		/// <summary>
		/// Unlike the other handlers this does not raise Closed; OpenDoorphoneLog reuses it.
		/// </summary>
		private void DoorphoneButtonOnSelectedByUser()
		{
			UsageStatistics.RegisterEvent("StartDoorphoneFromMainPanel");

			_doorphoneController.ShowWindow();
		}

		private void ArchiveExportButtonOnSelectedByUser()
		{
			UsageStatistics.RegisterEvent("StartExportFromMainPanel");

			RaiseClose();

			// Full-screen mode exports the full-screen viewer's channel, multiselect exports each
			// viewer's channel once, and otherwise the selected place's channel is used. E.g.
			// multiselect over viewers on A, A and B gives A and B. With no viewer found the list
			// stays empty and Export still runs.
			var actualChannels = new List<Guid>();

			if (_gridsController.IsGridInFullScreenMode)
			{
				var gridViewer = _gridsController.GetGridViewerOrDefault(_gridsController.FullScreenPlaceIndex);

				if (gridViewer != null)
				{
					actualChannels = new List<Guid> { gridViewer.ChannelId };
				}
			}
			else if (_gridStateProvider.CurrentGridMode == GridModes.Multiselect)
			{
				actualChannels = _gridsController.GetAllGridViewers().Select(viewer => viewer.ChannelId).Distinct().ToList();
			}
			else
			{
				var gridViewer = _gridsController.GetGridViewerOrDefault(_gridsController.SelectedPlaceIndex);

				if (gridViewer != null)
				{
					actualChannels = new List<Guid> { gridViewer.ChannelId };
				}
			}

			// Exports at the grid's current play time.
			_archiveExportService.Export(_gridStateProvider.PlayUtcTime, actualChannels);
		}

		private void RaiseClose()
		{
			Closed?.Invoke();
		}

	}
}
