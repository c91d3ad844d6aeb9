/*
 * Fills the settings tool panel with five buttons: workplace settings, configurator, about, change
 * password and videowall configurator. It shows each button only when the user's permissions allow
 * it. Every button handler first raises Closed and then performs its action. The about,
 * configurator and password actions go through the external data object. The videowall action is
 * passed on through the VideowallConfiguratorOpened event. The workplace settings action opens a
 * closeable dialog with a LocalConfigEditor. The panel cannot be undocked, and it always agrees to
 * close.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Gardalor.Config;
using Gardalor.GUI.Common;
using Gardalor.GUI.Security.DigitalSignature;
using GUISDK;
using GUISDK.GuiEngine;
using GUISDK.SidePanel;
using Localization;

namespace Gardalor.GUI
{
	/// <summary>
	///     Содержимое панели настроек.
	/// </summary>
	public partial class SettingsPanel : IUndockableContent
	{
		/// <summary>
		/// Stored but not read in this class; held alongside the other dependencies passed in by
		/// the owning button.
		/// </summary>
		private readonly IChannelsConfigReader _channelsConfigReader;
		private readonly ClientConfigsProvider _clientConfigsProvider;
		private readonly GUISDK.IUserInteractiveService _userInteractiveService;
		private readonly bool _canConfigureVideowall;
		private readonly IDigitalSignatureService _digitalSignatureService;
		private readonly ICertificateGuiService _certificateGuiService;
		private readonly global::ArchiveFramesReceiverFabric _archiveFramesReceiverFabric;
		private readonly IMultiServerConfigReader _multiServerConfigReader;
		private readonly global::TimeZoneSettingsProvider _timeZoneSettingsProvider;
		private readonly IWindowPresenter _windowPresenter;
		private bool _isLocalSettingsOpened;
		/// <summary>
		/// Read by button setup and by every button handler. Dispose sets it to null.
		/// </summary>
		private IToolPanelExternalData _externalData;
		private ToolPanelButton _localSettingsButton;
		private ToolPanelButton _changePasswordButton;
		private ToolPanelButton _configuratorButton;
		private ToolPanelButton _aboutButton;
		private ToolPanelButton _configureVideowallButton;

		internal SettingsPanel(ClientConfigsProvider clientConfigsProvider,
			IToolPanelExternalData externalData,
			global::ArchiveFramesReceiverFabric archiveFramesReceiverFabric,
			IChannelsConfigReader channelsConfigReader,
			IMultiServerConfigReader multiServerConfigReader,
			IDigitalSignatureService digitalSignatureService,
			ICertificateGuiService certificateGuiService,
			GUISDK.IUserInteractiveService userInteractiveService,
			bool canConfigureVideowall,
			global::TimeZoneSettingsProvider timeZoneSettingsProvider,
			IWindowPresenter windowPresenter)
		{
			// Only these three dependencies are checked for null here. The others are stored as
			// given.
			if (archiveFramesReceiverFabric == null)
				throw new ArgumentNullException("archiveFramesReceiverFabric");
			if (channelsConfigReader == null)
				throw new ArgumentNullException("channelsConfigReader");
			if (multiServerConfigReader == null)
				throw new ArgumentNullException("multiServerConfigReader");

			// ReSharper disable once DoNotCallOverridableMethodsInConstructor
			InitializeComponent();
			// The fields are assigned before Initialize because button setup reads _externalData
			// and _canConfigureVideowall.
			_clientConfigsProvider = clientConfigsProvider;
			_externalData = externalData;
			_archiveFramesReceiverFabric = archiveFramesReceiverFabric;
			_channelsConfigReader = channelsConfigReader;
			_multiServerConfigReader = multiServerConfigReader;
			_canConfigureVideowall = canConfigureVideowall;
			_timeZoneSettingsProvider = timeZoneSettingsProvider;
			_windowPresenter = windowPresenter;
			_digitalSignatureService = digitalSignatureService;
			_certificateGuiService = certificateGuiService;
            _userInteractiveService = userInteractiveService;
			Initialize();
		}

		public event Action Closed;

		public event Action Undocked;

		public event Action VideowallConfiguratorOpened;

		/// <summary>
		/// True only while the workplace settings dialog call is running; see
		/// LocalSettingsButtonOnSelected.
		/// </summary>
		public bool IsLocalSettingsOpening { get { return _isLocalSettingsOpened; } }
		/// <summary>
		/// Always false, which matches Undock throwing NotSupportedException.
		/// </summary>
		public bool IsUndockable { get { return false; } }

		public bool TryClose()
		{
			// The panel keeps no unsaved state, so closing is never refused.
			return true;
		}

		/// <summary>
		///     Открыть Настройки рабочего места - окно, которое отображается при нажатии на кнопку панели инструментов.
		/// </summary>
		public void NotifyOpenSettings()
		{
			// Uses the same path as a click on the workplace settings button, including raising
			// Closed and recording usage statistics.
			LocalSettingsButtonOnSelected();
		}

		/// <summary>
		/// Открепить панель/вкладку в отдельное окно
		/// </summary>
		public void Undock(Window owner)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Passes the minimized state to every button in the panel, including hidden ones.
		/// </summary>
		public void UpdateSize(bool isMinimized)
		{
			foreach (var button in Panel.Buttons)
				button.IsMinimized = isMinimized;
		}

		/// <summary>
		///     Высвободить ресурсы.
		/// </summary>
		public void Dispose()
		{
			// Setting the events to null drops every subscriber, so no handler from the owner
			// keeps firing after disposal. VideowallConfiguratorOpened is not cleared here.
			Closed = null;
			Undocked = null;
			_externalData = null;
		}

		/// <summary>
		///     Инициализировать содержимое панели настроек.
		/// </summary>
		private void Initialize()
		{
			ButtonsInitialize();
			// The order of this list sets the order in which the buttons are added to the panel.
			var buttons = new List<ToolPanelButton> { _localSettingsButton, _configuratorButton, _aboutButton, _changePasswordButton, _configureVideowallButton };
			
			foreach (var button in buttons)
			{
				Panel.AddButton(button, Panel);
			}
		}

		/// <summary>
		///     Инициализировать кнопки.
		/// </summary>
		private void ButtonsInitialize()
		{
			_localSettingsButton = new ToolPanelButton(Strings.GUI.ToolPanel.LocalConfigButton, "AppSettings");
			_configuratorButton = new ToolPanelButton(Strings.GUI.ToolPanel.Configurator, "Config");
			_aboutButton = new ToolPanelButton(Strings.GUI.ToolPanel.About, "Info");
			_changePasswordButton = new ToolPanelButton(Strings.Configurator.PermissionsEditor.ChangePassword.ChangePassHeader, "Password");
			_configureVideowallButton = new ToolPanelButton(Strings.GUI.Videowall.Configurator, "WallControl");

			// Visibility is set after every button is created. The about button is never
			// collapsed, so it is always visible.
			var shouldDisplayChangePasswordButton = ShouldDisplayChangePasswordButton();
			_changePasswordButton.Visibility = shouldDisplayChangePasswordButton ? Visibility.Visible : Visibility.Collapsed;

            // Read from the global current user, while the password check below reads the user
            // from the external data credentials. The configurator shows only when configuration
            // is allowed and this user type is not UserWithConfigurableChannelsOnly.
            var hasOnlyConfigurableChannelsPermission = Gardalor.Support.AuthBase.CurrentUser
                .UserType == UserType.UserWithConfigurableChannelsOnly;
			_configuratorButton.Visibility = _externalData.CanConfigure && !hasOnlyConfigurableChannelsPermission
				? Visibility.Visible : Visibility.Collapsed;

			_localSettingsButton.Visibility = _externalData.CanConfigureWorkplace ? Visibility.Visible : Visibility.Collapsed;

			_localSettingsButton.SelectedByUser += LocalSettingsButtonOnSelected;
			_configuratorButton.SelectedByUser += ConfiguratorButtonOnSelected;
			_aboutButton.SelectedByUser += AboutButtonOnSelected;
			_changePasswordButton.SelectedByUser += ChangePasswordButtonOnSelectedByUser;
			_configureVideowallButton.SelectedByUser += ConfigureVideoWallButtonOnSelected;

			_configureVideowallButton.Visibility = _canConfigureVideowall ? Visibility.Visible : Visibility.Collapsed;
		}

		/// <summary>
		/// Closed is raised first, so the panel closes before the owner opens the videowall
		/// configurator.
		/// </summary>
		private void ConfigureVideoWallButtonOnSelected()
		{
			RaiseClose();
			VideowallConfiguratorOpened?.Invoke();
		}

		private void ChangePasswordButtonOnSelectedByUser()
		{
			RaiseClose();
			_externalData.ChangeUserPassword();
		}

		private void ConfiguratorButtonOnSelected()
		{
			RaiseClose();
            global::UsageStatistics.TrackAction("LaunchConfiguratorFromMainPanel");
			_externalData.LaunchConfigurator();
		}

		private void AboutButtonOnSelected()
		{
			RaiseClose();
            global::UsageStatistics.TrackAction("OpenAboutWindowFromMainPanel");
			_externalData.ShowAboutWindow();
		}

		private void LocalSettingsButtonOnSelected()
		{
			RaiseClose();
            global::UsageStatistics.TrackAction("OpenClientLocalSettingsFromMainPanel");
            // The editor is disposed as soon as the dialog call returns.
            using (var editor = new LocalConfigEditor(_clientConfigsProvider, _certificateGuiService, _userInteractiveService))
			{
				editor.Initialize(_externalData, _clientConfigsProvider, Gardalor.Support.AuthBase.CurrentUser);
				// The flag is set just before the dialog call and cleared right after it. It reads
				// true only while ShowCloseableContentDialog has not returned.
				_isLocalSettingsOpened = true;
                _windowPresenter.ShowCloseableContentDialog(editor, Strings.GUI.ToolPanel.LocalConfig);
				_isLocalSettingsOpened = false;
			}
		}

		private void RaiseClose()
		{
			Closed?.Invoke();
		}

		/// <summary>
		/// True only when password change is allowed and the user type is StandardUser. Every other
		/// user type hides the button.
		/// </summary>
		private bool ShouldDisplayChangePasswordButton()
		{
			var userType = _externalData.CurrentCredentials.GetUser().UserType;
			return _externalData.CanChangePassword && userType == UserType.StandardUser;
		}
	}
}
