/*
 * Coordinates the client's side tool panel: it builds the panel's buttons through the factory,
 * decides which ones are visible from the grid mode, the group rights, the monitor and the cloud
 * state, and routes requests from the rest of the client to the matching button or its panel. Such
 * requests include opening GIS on a camera, the unified log, search, reports and messenger
 * actions. InitializeToolPanel must run first, because it creates the buttons that the other
 * methods use, and most of those methods dereference the buttons without a null test. Button
 * events are raised again as this controller's own events, and UpdateButtons applies the
 * visibility rules again on demand.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using Gardalor.Config;
using Gardalor.GUI.Gis.ChannelsSelector;
using Gardalor.GUI.Gis.ContentPermissionsProvider;
using Gardalor.GUI.Gis.Controllers;
using Gardalor.GUI.Gis.GMapAdapter;
using Gardalor.GUI.Gis.MainView;
using Gardalor.GUI.Gis.MapProvider;
using Gardalor.GUI.Gis.OverlaysProvider;
using Gardalor.GUI.Gis.OverlaysSelector;
using Gardalor.GUI.Gis.StateManager;
using Gardalor.GUI.Gis.ToolPanel;
using Gardalor.GUI.Gis.UIServices;
using Gardalor.GUI.Gis.UIServices.Factory;
using Gardalor.GUI.Gis.UIServices.Finder;
using Gardalor.GUI.GIS.MapProvider;
using Gardalor.GUI.GIS.MapProvider.MapsViewController;
using Gardalor.GUI.GIS.UIServices;
using Gardalor.GUI.LocalViews;
using Gardalor.GUI.Messenger;
using Gardalor.GUI.Reports;
using GUISDK;
using GUISDK.SidePanel;
using Localization;
using Gardalor.ClientServer.Messenger;
using Microsoft.Win32;
using System.Windows.Controls;
using Gardalor.ClientServer;
using Gardalor.GUI.Gis;
using System.Windows.Controls.Primitives;
using Gardalor.Gis;
using Gardalor.GUI.Plans;
using Gardalor.GUI.Security.DigitalSignature;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.GUI
{
    /// <summary>
    /// Implements IMessenger by forwarding added and confirmed messages to the additional utilities
    /// panel.
    /// </summary>
    class ClientToolPanelController : IMessenger
    {
        private readonly ToolPanel _toolPanel;
        private readonly GridsController _gridsController;
        private readonly IToolPanelExternalData _externalData;
        private readonly MultiMonitorsController _multiMonitorsController;
        private readonly IClientWindowHost _clientWindowHost;
        private readonly ToolPanelButtonFactory _toolPanelButtonFactory;
        private readonly ILocalViewsInteractor _localViewsInteractor;
        private readonly IDisabledFeaturesInfo _disabledFeaturesInfo;
        private readonly ToolPanelUserPermission _toolPanelUserPermission;
        private readonly ICloudUrlHolder _cloudUrlHolder;

        /// <summary>
        /// These button fields stay null until CreateButtons runs inside InitializeToolPanel.
        /// </summary>
        private ChannelsSelectorButton _channelsSelectorButton;
        private UnifiedLogButton _unifiedLogButton;
        private UnifiedSearchButton _searchButton;
        private PlansButton _plansButton;
        private ReportsButton _reportsButton;
        private ExitPanelButton _exitButton;
        private SettingsPanelButton _settingsButton;
        private AdditionalUtilsPanelButton _additionalUtilsPanelButton;
        private ToolPanelButton _archiveButton;
        private ToolPanelButton _localViewsEditorButton;
        private GisButton _gisButton;
        private ToolPanelButton _cloudPersonalAreaButton;

        /// <summary>
        /// Computed once in InitializeToolPanel from the expert-mode right and the grid mode,
        /// before the archive button is created. It stays false when there is no current user or
        /// group.
        /// </summary>
        private bool _archiveAvailable;
        /// <summary>
        /// Starts true. UpdateButtons clears it in alarm or overview grid mode, and
        /// CheckToolPanelButtonsVisibility copies it to the channels selector button.
        /// </summary>
        private bool _channelsSelectorAvaliable = true;

        public event Action DoorphoneCallMissed;
        public event Action VideowallConfiguratorOpened;
        public event Action VideowallControllerOpened;
        public event Action LocalViewEditorButtonSelected;

        /// <summary>
        /// Exit is offered only when this client runs on the main monitor.
        /// </summary>
        public bool ExitAvaliable => _multiMonitorsController.IsRunOnMainMonitor;

        /// <summary>
        /// False while the settings button has not been created, because the property pattern does
        /// not match null.
        /// </summary>
        public bool SettingsAvaliable => _settingsButton is { IsLocalSettingsOpening: true };

        /// <summary>
        /// Local view editing needs the group's view-creation right and is refused in alarm and
        /// overview grid modes. It reads CurrentUser.Group directly, so a user and a group must
        /// exist.
        /// </summary>
        public bool LocalViewsAvaiable => Support.AuthBase.CurrentUser.Group.CanCreateViews && !IsCurrentGridModeAlarmOrOverview;

        public bool IsCurrentGridModeAlarmOrOverview => _gridsController.CurrentGridMode is GridModes.GridAlarms or GridModes.GridOverview;
        

        public ClientToolPanelController(GridsController gridsController, ToolPanel toolPanel,
            IToolPanelExternalData externalData, MultiMonitorsController multiMonitorsController,
            IClientWindowHost clientWindowHost, ToolPanelButtonFactory toolPanelButtonFactory,
            ILocalViewsInteractor localViewsInteractor, IDisabledFeaturesInfo disabledFeaturesInfo, 
            ToolPanelUserPermission toolPanelUserPermission, ICloudUrlHolder cloudUrlHolder)
        {
            _gridsController = gridsController;
            _externalData = externalData;
            _multiMonitorsController = multiMonitorsController;
            _clientWindowHost = clientWindowHost;
            _toolPanelButtonFactory = toolPanelButtonFactory;
            _localViewsInteractor = localViewsInteractor;
            _toolPanel = toolPanel;
            _disabledFeaturesInfo = disabledFeaturesInfo;
            _toolPanelUserPermission = toolPanelUserPermission;
            _cloudUrlHolder = cloudUrlHolder;
        }

        /// <summary>
        /// Dropping all subscribers releases the handler references this controller holds. The
        /// buttons themselves are not disposed here.
        /// </summary>
        public void Dispose()
        {
            DoorphoneCallMissed = null;
            VideowallConfiguratorOpened = null;
            VideowallControllerOpened = null;
            LocalViewEditorButtonSelected = null;
        }

        public void OpenSettings()
        {
            // Before InitializeToolPanel, or when the settings button has no panel, the call does
            // nothing.
            var panel = _settingsButton?.Panel;
            if (panel is null)
                return;

            panel.NotifyOpenSettings();
        }

        public void OpenCameraOnGis(Guid channelId)
        {
            // GisButton reads ChannelId when it produces its content, and uses it to move the map
            // to this camera.
            _gisButton.ChannelId = channelId;

            _toolPanel.SidePanel.TrySelectButton(_gisButton);

            // Reset so that a later selection of the GIS button that does not come through this
            // method does not go back to the same camera.
            _gisButton.ChannelId = Guid.Empty;
        }

        public void OpenDoorphoneLog()
        {
            _additionalUtilsPanelButton.Panel.OpenDoorphoneLog();
        }

        public void RaiseEpisodeServiceErrorInfo()
        {
            _additionalUtilsPanelButton.Panel.RaiseEpisodeServiceErrorInfo();
        }

        public void OpenUnifiedSearch()
        {
            TelemetryWriter.WriteTelemetry("OpenInteractiveSearchFromContextMenu");
            _toolPanel.SidePanel.TrySelectButton(_searchButton);
        }

        public void OpenUnifiedLog(UnifiedLogSearchParams selectedFilters)
        {
            // The filters are handed over before the button is selected, so they are already in
            // place when the selection shows its content.
            _unifiedLogButton.SetSearchFilters(selectedFilters);
            _toolPanel.SidePanel.TrySelectButton(_unifiedLogButton);
        }

        public void OpenReports(Guid pluginId, IPluginReportSettings pluginReportSettings)
        {
            _toolPanel.SidePanel.TrySelectButton(_reportsButton);
            _reportsButton.SetSelectedPlugin(pluginId, pluginReportSettings);
        }

        public void InitializeToolPanel()
        {
            // Subscribed before the buttons exist, so any panel content opened after
            // initialization goes through ToolPanelOnContentWasOpen.
            _toolPanel.ContentWasOpen += ToolPanelOnContentWasOpen;

            if (Support.AuthBase.CurrentUser != null && Support.AuthBase.CurrentUser.Group != null)
            {
                // Must be set before CreateButtons, which copies it into the archive button's
                // visibility. Example: a group with expert mode while the grid is in GridAlarms
                // mode gets false, so the archive button is hidden.
                _archiveAvailable = Support.AuthBase.CurrentUser.Group.CanAccessExpertMode &&
                    !IsCurrentGridModeAlarmOrOverview;
            }

            var buttons = CreateButtons();

            _toolPanel.Initialize(buttons);

            // Without a user or a group, the utilities panel keeps the state it was created with.
            if (Support.AuthBase.CurrentUser == null || Support.AuthBase.CurrentUser.Group == null)
                return;

            _additionalUtilsPanelButton.Panel.GuardButtonEnabled = Support.AuthBase.CurrentUser.Group.CanChangeChannelMode;
            // A panel with an AdditionalProgramsCount of 0 hides the utilities button.
            _additionalUtilsPanelButton.IsButtonVisible = _additionalUtilsPanelButton.Panel.AdditionalProgramsCount > 0;
        }

        public void CorrectToolPanelComponentsExternalData()
        {
            var smallLogo = _toolPanel.SmallLogo;
            var bigLogo = _toolPanel.BigLogo;

            // A logo that already has external data keeps it; only missing values are filled in.
            if (smallLogo.LogoExternalData == null)
                smallLogo.LogoExternalData = _externalData;

            if (bigLogo.LogoExternalData == null)
                bigLogo.LogoExternalData = _externalData;

            // When there is no ViewsSelector among the bottom controls, there is nothing more to
            // wire.
            var viewsSelector = _toolPanel.BottomControls.OfType<ViewsSelector>().FirstOrDefault();
            if (viewsSelector is null)
                return;

            // In alarm and overview modes the selector is hidden and left unwired, which matches
            // the refusal in LocalViewsAvaiable.
            if (_gridsController.CurrentGridMode is GridModes.GridAlarms or GridModes.GridOverview)
            {
                viewsSelector.Visibility = Visibility.Collapsed;
                return;
            }

            viewsSelector.LocalViewsInteractor = _localViewsInteractor;
            // Editor requests from the selector pass through the same LocalViewsAvaiable check as
            // the tool panel button does.
            viewsSelector.ViewsEditorOpening += RaiseLocalViewEditorButtonSelected;

            // Only a ViewsSelectorVm data context provides the expand event. With any other
            // context, menu availability is not tied to the views panel.
            if (viewsSelector.DataContext is ViewsSelectorVm vm)
            {
                vm.ExpandStateOfViewsPanelChanged += _toolPanel.UpdateMenuItemsAvailability;
            }
        }

        public void ManuallyShowMessengerButton()
        {
            _additionalUtilsPanelButton.Panel.ManuallyShowMessengerButton();
        }

        public void AttachPlansToMainWindow()
        {
            // Without a plans button there is no plans container to listen to.
            if (_plansButton == null)
                return;

            // A camera click on a plan selects the matching grid viewer and brings the main window
            // forward.
            _plansButton.PlansContainer.CameraMouseButtonUp += MouseButtonUpOnPlansContainerCamera;
        }

        public void UnSelectCamerasOnPlans()
        {
            // Does nothing before the plans button exists.
            _plansButton?.PlansContainer.UnSelectCamerasOnPlans();
        }

        public void SelectCamerasOnPlans(Guid channelId)
        {
            _plansButton?.PlansContainer.SelectCamerasOnPlans(channelId);
        }

        public void AddNewMessageToMessenger(Message message)
        {
            _additionalUtilsPanelButton.Panel.AddNewMessageToMessenger(message);
        }

        public void ConfirmMessageInMessenger(Guid messageId, Guid receiverId)
        {
            _additionalUtilsPanelButton.Panel.ConfirmMessageInMessenger(messageId, receiverId);
        }

        public void UpdateButtons()
        {
            // In alarm or overview mode the channels selector becomes hidden. Other modes leave
            // the flag as it was.
            if(IsCurrentGridModeAlarmOrOverview)
                _channelsSelectorAvaliable = false;
            CheckToolPanelButtonsVisibility();
        }

        private void MouseButtonUpOnPlansContainerCamera(object o, Guid channelId)
        {
            // The window is activated only when a viewer showing that channel was found and
            // selected.
            if (_gridsController.TrySelectViewerByChannelId(channelId))
            {
                _clientWindowHost.ActivateWindow();
            }
        }

        private ISidePanelButton[] CreateButtons()
        {
            _toolPanel.GetChildControlFromBottom<GridTypeSelector>();

            _channelsSelectorButton = _toolPanelButtonFactory.CreateChannelsSelectorButton();
            // Cancelling the channel selection closes the whole tool panel.
            _channelsSelectorButton.Cancelling += () => _toolPanel.Close();

            _unifiedLogButton = _toolPanelButtonFactory.CreateUnifiedLogButton();
            _searchButton = _toolPanelButtonFactory.CreateUnifiedSearchButton();
            _plansButton = _toolPanelButtonFactory.CreatePlansButton();
            _reportsButton = _toolPanelButtonFactory.CreateReportsButton();

            // Created directly rather than through the factory. Selecting it raises
            // LocalViewEditorButtonSelected only while LocalViewsAvaiable holds.
            _localViewsEditorButton = new ToolPanelButton(Strings.GUI.ToolPanel.ClientViewsEditor, "WallControl");
            _localViewsEditorButton.SelectedByUser += RaiseLocalViewEditorButtonSelected;
            _exitButton = _toolPanelButtonFactory.CreateExitPanelButton();

            _settingsButton = _toolPanelButtonFactory.CreateSettingsPanelButton();
            _settingsButton.VideowallConfiguratorOpened += RaiseVideowallConfiguratorOpened;

            _additionalUtilsPanelButton = _toolPanelButtonFactory.CreateAdditionalUtilsPanelButton();
            _additionalUtilsPanelButton.DoorphoneCallMissed += RaiseDoorphoneCallMissed;
            _additionalUtilsPanelButton.VideowallControllerOpened += RaiseVideowallControllerOpened;

            _archiveButton = new ToolPanelButton(Strings.GUI.ExpertGrid.Archive, "Archive");
            _archiveButton.SelectedByUser += ArchiveButtonOnSelectedByUser;
            // Relies on InitializeToolPanel having set _archiveAvailable beforehand.
            _archiveButton.IsButtonVisible = _archiveAvailable;

            _gisButton = _toolPanelButtonFactory.CreateGisButton();
            _cloudPersonalAreaButton = _toolPanelButtonFactory.CreateCloudPersonalAreaButton();
            _cloudPersonalAreaButton.SelectedByUser += CloudPersonalAreaButtonOnSelectedByUser;

            // Runs only after every button field has been assigned, because after its null test on
            // the channels selector button the visibility check uses all the other buttons.
            CheckToolPanelButtonsVisibility();

            // This is the order in which the buttons are handed to ToolPanel.Initialize.
            return new List<ISidePanelButton>
            {
                _localViewsEditorButton,
                _channelsSelectorButton,
                _archiveButton,
                _unifiedLogButton,
                _searchButton,
                _plansButton,
                _gisButton,
                _reportsButton,
                _additionalUtilsPanelButton,
                _settingsButton,
                _cloudPersonalAreaButton,
                _exitButton
            }
            .ToArray();
        }

        private void ArchiveButtonOnSelectedByUser()
        {
            TelemetryWriter.WriteTelemetry("GoToArchive");
            // The panel is closed before the grid switches to GridGrabber mode.
            _toolPanel.Close();

            _gridsController.SetGridMode(GridModes.GridGrabber);
        }

        private void CloudPersonalAreaButtonOnSelectedByUser()
        {
            Process.Start(_cloudUrlHolder.GetCloudServerUrl());
        }

        private void RaiseDoorphoneCallMissed()
        {
            DoorphoneCallMissed?.Invoke();
        }

        private void RaiseVideowallControllerOpened()
        {
            VideowallControllerOpened?.Invoke();
        }

        private void RaiseVideowallConfiguratorOpened()
        {
            VideowallConfiguratorOpened?.Invoke();
        }

        private void RaiseLocalViewEditorButtonSelected()
        {
            // Both the tool panel button and the views selector end up here, so this one check
            // covers both of them.
            if(LocalViewsAvaiable)
                LocalViewEditorButtonSelected?.Invoke();
        }

        private void ToolPanelOnContentWasOpen()
        {
            // Opening panel content unselects the current viewer, except in full screen mode,
            // where the selection is kept.
            if (!_gridsController.IsGridInFullScreenMode)
                _gridsController.UnselectViewer();
        }

        private void CheckToolPanelButtonsVisibility()
        {
            // res is false in bookmarks and messenger modes. There it hides the settings, unified
            // log, search, plans, reports and GIS buttons, while the channels selector, local
            // views editor, exit and cloud area buttons follow only their own conditions.
            var res = _gridsController.CurrentGridMode != GridModes.GridBookmarks &&
                      _gridsController.CurrentGridMode != GridModes.GridMessenger;
            // Before CreateButtons has run there are no buttons, so only the flags are kept.
            if (_channelsSelectorButton is null)
                return;
            _channelsSelectorButton.IsButtonVisible = _channelsSelectorAvaliable;
            _localViewsEditorButton.IsButtonVisible = LocalViewsAvaiable;
            _exitButton.IsButtonVisible = ExitAvaliable;
            _settingsButton.IsButtonVisible = res;
            _unifiedLogButton.IsButtonVisible = Support.AuthBase.CurrentUser.Group.CanAccessUnifiedLog && res;
            _searchButton.IsButtonVisible = _toolPanelUserPermission.IsUnifiedSearchEnabled() && res;
            _plansButton.IsButtonVisible = _toolPanelUserPermission.IsPlansEnabled() && res;
            _reportsButton.IsButtonVisible = Support.AuthBase.CurrentUser.Group.CanAccessReports && res;
            bool isUnionUser = _externalData.CurrentUser.IsUnionUser;
            // The cloud condition passes for union users, or for any user not authorized in the
            // cloud.
            bool isCloudAllowed = isUnionUser || !_externalData.CloudUserConnectionInformationProvider.IsUserAuthorizedInCloud();
            // GIS is available when it is not a paid feature, or for a union user with GIS
            // permission. Example: paid GIS with a non-union user gives false, so the button is
            // hidden whatever the group rights are.
            bool isGisAvailableForUser = !_disabledFeaturesInfo.IsPaidGisFeature() || (isUnionUser && _toolPanelUserPermission.IsGisEnabled());
            // Example: a union user with GIS permission, a group with CanAccessGis, and a grid
            // mode other than bookmarks or messenger together give true.
            _gisButton.IsButtonVisible = res && isGisAvailableForUser &&
                                         Support.AuthBase.CurrentUser.Group.CanAccessGis &&
                                         isCloudAllowed;
            // Shown only for union cloud users, whatever the grid mode.
            _cloudPersonalAreaButton.IsButtonVisible = _externalData.CloudUserConnectionInformationProvider.IsUnionCloudUser();
        }
    }
}
