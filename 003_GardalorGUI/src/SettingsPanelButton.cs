/*
 * A settings button for the tool panel. It creates a SettingsPanel with the dependencies it
 * receives and uses that panel as its content. The button passes tool panel size changes to the
 * panel's buttons. It also re-raises the panel's VideowallConfiguratorOpened event, so subscribers
 * only need this button. The count of side panel buttons is the number of visible buttons inside
 * the panel.
 */
using System;
using Gardalor.Config;
using Gardalor.GUI.Common;
using Gardalor.GUI.Security.DigitalSignature;
using GUISDK;
using GUISDK.GuiEngine;
using GUISDK.SidePanel;
using JetBrains.Annotations;
using Localization;

namespace Gardalor.GUI
{
	/// <summary>
	///     Кнопка меню настроек.
	/// </summary>
	internal class SettingsPanelButton : ToolPanelButton
	{
		/// <summary>
		/// Kept so Dispose can set it to null. The panel keeps its own reference.
		/// </summary>
		private IToolPanelExternalData _externalData;
		[CanBeNull]
		private readonly SettingsPanel _settingPanel;

		/// <summary>
		///     Инициализировать новый экземпляр класса <see cref="SettingsPanelButton" />.
		/// </summary>
		public SettingsPanelButton(
			ClientConfigsProvider clientConfigsProvider,
			IToolPanelExternalData externalData,
			global::ArchiveFramesReceiverFabric archiveFramesReceiverFabric,
			IChannelsConfigReader channelsConfigReader,
			IMultiServerConfigReader multiServerConfigReader,
			IDigitalSignatureService digitalSignatureService,
			ICertificateGuiService certificateGuiService,
			bool canConfigureVideowall,
			IUserInteractiveService userInteractiveService,
			global::TimeZoneSettingsProvider timeZoneSettingsProvider, IWindowPresenter windowPresenter)
			: base(Strings.GUI.ToolPanel.Settings, "Settings")
		{
			// These five dependencies must not be null. The signature, certificate, interaction,
			// time zone and presenter dependencies are passed on unchecked.
			if (clientConfigsProvider == null)
				throw new ArgumentNullException("clientConfigsProvider");

			if (externalData == null)
				throw new ArgumentNullException("externalData");
			if (archiveFramesReceiverFabric == null)
				throw new ArgumentNullException("archiveFramesReceiverFabric");
			if (channelsConfigReader == null)
				throw new ArgumentNullException("channelsConfigReader");
			if (multiServerConfigReader == null)
				throw new ArgumentNullException("multiServerConfigReader");

			_externalData = externalData;

			if (_settingPanel == null)
			{
				// The panel's constructor takes the interaction service before the videowall flag,
				// which is the reverse of this constructor's order.
				_settingPanel = new SettingsPanel(clientConfigsProvider, _externalData, archiveFramesReceiverFabric, channelsConfigReader, multiServerConfigReader, digitalSignatureService, certificateGuiService, userInteractiveService, canConfigureVideowall, timeZoneSettingsProvider, windowPresenter);
			}

			Panel = _settingPanel;

			ToolPanelSizeChanged += OnToolPanelSizeChanged;
			// The panel's event is re-raised through this button's own event, so owners subscribe
			// here and not on the panel.
			Panel.VideowallConfiguratorOpened += RaiseVideowallConfiguratorOpened;

			PlaceContentAboutButton = true;
		}

		public event Action VideowallConfiguratorOpened;

		/// <summary>
		///     Получить признак возможности отменить выбор кнопки.
		/// </summary>
		public override bool CanUnselect
		{
			get { return true; }
		}

		public bool IsLocalSettingsOpening
		{
			get { return Panel.IsLocalSettingsOpening; }
		}

		public SettingsPanel Panel { get; private set; }

		public override void Dispose()
		{
			_externalData = null;
			// Drops this button's VideowallConfiguratorOpened subscribers before the base disposal
			// runs.
			VideowallConfiguratorOpened = null;
			base.Dispose();
		}

		protected override int GetSidePanelButtonsCount()
		{
			// Counts only visible buttons, so buttons hidden by permissions do not count.
			return Panel.Panel.GetVisibleButtonsCount();
		}

		protected override IUndockableContent TryGetContentInternal()
		{
			// The base call runs first. Its ContentInstance is returned when set, and the settings
			// panel is returned only as a fallback.
			base.TryGetContentInternal();
			if (ContentInstance != null) return ContentInstance;
			return Panel;
		}

		private void OnToolPanelSizeChanged(object o, ToolPanelSizeChangedEventArgs toolPanelSizeChangedEventArgs)
		{
			var isMinimized = toolPanelSizeChangedEventArgs.IsMinimized;

			Panel.UpdateSize(isMinimized);
		}

		private void RaiseVideowallConfiguratorOpened()
		{
			VideowallConfiguratorOpened?.Invoke();
		}
	}
}
