/*
 * Coordinates the video grids of one client window: it tracks the active grid mode and grid type,
 * picks which set of local views backs the current grid, and keeps cell configs and on-screen
 * viewers in step. Initialize must run first. It receives the GridsProvider, builds the Guardian
 * that watches guard channels and alarms, and places the first grid. A mode change first copies a
 * views controller for archive, remote or archive-fragments modes; SetupGrid then asks the
 * provider for a new grid, and the TryInit methods wire it and settle the final mode. Most edits
 * write a cell config on the current LocalViewVm, push it to the surveillance grid with PutViewer
 * or BulkDisplacement, and raise ViewConfigChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Gardalor.ClientServer.RemoteClientControl;
using Gardalor.Config;
using Gardalor.Data.ProductTypeServices;
using Gardalor.GUI.Common;
using Gardalor.GUI.CrossCameraTracking;
using Gardalor.GUI.Grids;
using Gardalor.GUI.HelpScreen;
using Gardalor.GUI.InputControllers;
using Gardalor.GUI.LocalViews;
using Gardalor.GUI.Timeline;
using Gardalor.RealTimeFrameProviding;
using GUISDK;

namespace Gardalor.GUI
{
    /// <summary>
    /// Acts as the grid hub behind several interfaces at once, so the same instance serves
    /// local-view interaction, grid mode and type control, external-data initialization and
    /// input-controller actions.
    /// </summary>
    internal class GridsController : IDisposable,
                                            ILocalViewsInteractor, IGridModesController, IGridsController, IGridTypesController,
                                            IInitializableExternalData, IInputControllerActionsProcessor
    {
        /// <summary>
        /// Kept from the constructor; the shown code does not read it again after assignment.
        /// </summary>
        private readonly string _clientConfigsPath;
        /// <summary>
        /// Handed to the archive grid's timeline controller when an archive grid is initialized.
        /// </summary>
        private readonly IUserAuthenticationService _userAuthenticationService;
        
        /// <summary>
        /// Source of client configs, the session controller, the local views provider, the guard
        /// channels and the guard state change notifications.
        /// </summary>
        private readonly GuardController _guardController;
        private readonly HelpConstructor _helpConstructor;
        /// <summary>
        /// Used to send events to other monitors, such as opening a channel on the overview
        /// monitor, and to scroll viewer selection across monitors.
        /// </summary>
        private readonly MultiMonitorsController _multiMonitorsController;

        /// <summary>
        /// Created in the constructor with this instance as its grids controller; Initialize reads
        /// the auto-accept and monitoring alarm cell settings from it.
        /// </summary>
        public IGridConfigsProvider GridConfigsProvider { get; }

        /// <summary>
        /// Raised after a view is chosen from chat or from a set of cameras; the args carry the
        /// view name, its cell count and whether a new view was added.
        /// </summary>
        public event Action<LocalViewCreatedEventArgs> LocalViewCreated;

        public event Action AvailableGridTypesChanged;
        public event Action ViewConfigChanged;
        public event Action GridModeChanged;
        /// <summary>
        /// Raised from RaiseGridModeChanging after CurrentGridMode already holds the new mode but
        /// before the new grid is created.
        /// </summary>
        public event Action<GridModeChangingEventArgs> GridModeChanging;
        public event Action FullScreenModeChanged;
        /// <summary>
        /// Raised only when the full-screen presenter shows an ArchiveVideoViewer.
        /// </summary>
        public event Action VideoViewerOpened;
        public event Action VideoViewerClosed;
        public event Action<MonitorInfo> MonitorInfoChanged;
        public event Action CurrentLocalViewChanged;
        public event Action ExternalDataInitialized;

        /// <summary>
        /// Explicit implementation that forwards to ViewConfigChanged, so subscribers through
        /// IGridTypesController are called on every view config change, not only on grid type
        /// changes.
        /// </summary>
        event Action IGridTypesController.GridTypeChanged
        {
            add { ViewConfigChanged += value; }
            remove { ViewConfigChanged -= value; }
        }

        /// <summary>
        /// Raised by SetupGrid with each newly created grid, after it has been initialized and
        /// bound to the guardian.
        /// </summary>
        internal event Action<IChannelsGrid> GridPlaced;
        /// <summary>
        /// One-shot hook: handlers queued here run when the surveillance grid finishes a bulk
        /// displacement, and ShowInteractiveSearchResultInternal and StartCrossCameraTracking clear
        /// it.
        /// </summary>
        private event Action ViewersDisplacementFinished;

        public LocalViewsProvider LocalViewsProvider => _guardController.ClientConfigsProvider.ClientSessionController.LocalViewsProvider;
        /// <summary>
        /// Chooses the views controller for the current mode: the archive copy in Archive, the
        /// fragments copy in ArchiveFragments, the remote copy in both remote modes, and the
        /// session's monitoring controller in every other mode. The copies are made by
        /// UpdateViewsControllerIfNeeded before the mode switches.
        /// </summary>
        public LocalViewsController CurrentViewsController
        {
            get
            {
                if (CurrentGridMode == GridModes.Archive)
                {
                    return ArchiveViewsController;
                }
                if (CurrentGridMode == GridModes.ArchiveFragments)
                {
                    return _archiveFragmentsModeViewsController;
                }
                if (CurrentGridMode == GridModes.RemoteClientMain ||
                    CurrentGridMode == GridModes.RemoteClientFull)
                {
                    return RemoteViewsController;
                }
                return LocalViewsProvider.GetLocalViewsController();
            }
        }

        private AutoSwitcherViewsController _autoSwitcherViewsController;

        public LocalViewVm CurrentLocalViewVm => CurrentViewsController.CurrentLocalViewVm;
        public LocalViewsController MonitoringViewsController => LocalViewsProvider.GetLocalViewsController();
        public LocalViewsController RemoteViewsController { get; private set; }
        public LocalViewsController ArchiveViewsController { get; private set; }

        /// <summary>
        /// Stored on the session controller rather than here, so the remembered view switcher
        /// survives this controller; Guid.Empty means no switcher is remembered.
        /// </summary>
        public Guid LastViewsSwitcherId
        {
            get { return _guardController.ClientConfigsProvider.ClientSessionController.LastViewSwitcherId; }
            set { _guardController.ClientConfigsProvider.ClientSessionController.LastViewSwitcherId = value; }
        }

        /// <summary>
        /// The getter falls back to Surveillance while no grids provider is set, as before
        /// Initialize; the setter needs the provider and writes straight into it.
        /// </summary>
        public GridModes CurrentGridMode
        {
            get { return _gridsProvider?.CurrentGridMode ?? GridModes.Surveillance; }
            private set { _gridsProvider.CurrentGridMode = value; }
        }

        /// <summary>
        /// Reads and writes the provider directly, so it needs Initialize to have supplied the
        /// grids provider.
        /// </summary>
        public GridTypes CurrentGridType
        {
            get { return _gridsProvider.GridType; }
            private set { _gridsProvider.GridType = value; }
        }
        
        /// <summary>
        /// Passed into the archive or realtime grid when cross-camera tracking starts.
        /// </summary>
        private CrossCameraTrackingInGridController _crossCameraTrackingInGridController;
        /// <summary>
        /// Start time for the next archive grid when no selected archive viewer gives one;
        /// TryInitArchiveGrid clears it after use.
        /// </summary>
        private DateTime? _crossCameraSearchTime;

        /// <summary>
        /// -1 when there is no surveillance grid.
        /// </summary>
        public int SelectedPlaceIndex => TryGetSurveillanceGrid()?.SelectedPlaceIndex ?? -1;
        /// <summary>
        /// Place index of the viewer shown full screen in the grid; -1 means the grid is not in
        /// full-screen mode.
        /// </summary>
        public int FullScreenPlaceIndex { get; private set; }
        /// <summary>
        /// Narrows the sorted grid types to what the current mode allows. When monitor info was
        /// applied through ApplyMonitorInfo, the full sorted list is returned. Archive keeps types
        /// whose capacity is at most ArchiveGrid.MaxGridCells, Alarm keeps equal-size grids only,
        /// ViewSwitcher allows only 1x1, and other modes get the full list.
        /// </summary>
        public List<GridTypes> AvailableGridTypes
        {
            get
            {
                var result = GridTypesHelper.SortedGridTypes;
                if (_isModifiedSessionMonitorInfoSet)
                {
                    return result;
                }
                switch (CurrentGridMode)
                {
                    case GridModes.Archive:
                        result = result
                            .Where(types => GridTypesHelper.TypeCapacity(types) <= ArchiveGrid.MaxGridCells)
                            .ToList();
                        break;
                    case GridModes.Alarm:
                        result = result.Where(GridTypesHelper.IsEqualSizeGrid).ToList();
                        break;
                    case GridModes.ViewSwitcher:
                        result = new List<GridTypes> {GridTypes.G_1X1};
                        break;
                }
                return result;
            }
        }

        private bool _isSelectedViewerSwitchingEnabled = false;
        /// <summary>
        /// Setting the same value does nothing; a new value is pushed to the surveillance grid when
        /// one exists.
        /// </summary>
        public bool IsSelectedViewerSwitchingEnabled
        {
            get { return _isSelectedViewerSwitchingEnabled; }
            set
            {
                if (value == _isSelectedViewerSwitchingEnabled)
                {
                    return;
                }
                _isSelectedViewerSwitchingEnabled = value;
                RaiseIsSelectedViewerSwitchingEnabledChanged(_isSelectedViewerSwitchingEnabled);
            }
        }
        /// <summary>
        /// Set by SetGridMode with a camera id and used when an archive-fragments grid is
        /// initialized to put that camera in a single archive cell.
        /// </summary>
        public Guid LastSelectedCameraId { get; private set; } = Guid.Empty;
        public Guid FullScreenChannelId { get; private set; } = Guid.Empty;
        public bool IsGridInFullScreenMode => FullScreenPlaceIndex != -1;

        /// <summary>
        /// Reads false and ignores writes while there is no surveillance grid.
        /// </summary>
        public bool DraggingViewersDisabled
        {
            get { return TryGetSurveillanceGrid()?.DraggingDisabled ?? false; }
            set
            {
                var surveillanceGrid = TryGetSurveillanceGrid();
                if (surveillanceGrid == null)
                {
                    return;
                }

                surveillanceGrid.DraggingDisabled = value;
            }
        }

        /// <summary>
        /// Supplied by Initialize; owns the current grid, its mode and its type, and creates new
        /// grids on mode changes.
        /// </summary>
        private GridsProvider _gridsProvider;
        internal IPresenter<TimelinePanel> TimelinePanelPresenter { get; set; }
        internal IPresenter<ArchiveManipulatorView> ArchiveManipulatorPresenter { get; set; }

        /// <summary>
        /// Stores dependencies, builds the grid configs provider and subscribes to the full-screen
        /// presenter. The grids provider and guardian are not ready here; Initialize must be called
        /// before grid operations.
        /// </summary>
        public GridsController(GuardController guardController,
                                 MultiMonitorsController multiMonitorsController,
                                 VideoFrameExtractor videoFrameExtractor,
                                 HelpConstructor helpConstructor,
                                 IFullScreenController fullscreenPresenter,
                                 IArchiveFramesReceiverFabric archiveFramesReceiverFabric,
                                 IAnalyseSystemFabric analyseSystemFabric,
                                 IViewerTitleParameters viewerTitleParameters,
                                 Archiving.IArchiveEventsReader archiveEventsReader,
                                 IProductTypeServicesProvider productTypeServicesProvider,
                                 string clientConfigsPath,
                                 IUserAuthenticationService userAuthenticationService)
        {
            // Throws ArgumentNullException for each of the checked dependencies, naming the
            // parameter.
            if (guardController == null)
            {
                throw new ArgumentNullException("guardController");
            }

            if (videoFrameExtractor == null)
            {
                throw new ArgumentNullException("videoFrameExtractor");
            }

            if (helpConstructor == null)
            {
                throw new ArgumentNullException("helpConstructor");
            }

            if (fullscreenPresenter == null)
            {
                throw new ArgumentNullException("fullscreenPresenter");
            }

            if (archiveFramesReceiverFabric == null)
            {
                throw new ArgumentNullException("archiveFramesReceiverFabric");
            }

            if (analyseSystemFabric == null)
            {
                throw new ArgumentNullException("analyseSystemFabric");
            }

            if (viewerTitleParameters == null)
            {
                throw new ArgumentNullException("viewerTitleParameters");
            }

            if (archiveEventsReader == null)
            {
                throw new ArgumentNullException("archiveEventsReader");
            }

            if (clientConfigsPath == null)
            {
                throw new ArgumentNullException("clientConfigsPath");
            }
            
            _multiMonitorsController = multiMonitorsController;
            _guardController = guardController;
            _helpConstructor = helpConstructor;
            _clientConfigsPath = clientConfigsPath;
            _userAuthenticationService = userAuthenticationService;
            _productTypeServicesProvider = productTypeServicesProvider;

            GridConfigsProvider = new GridConfigsProvider(_guardController, 
                this, 
                fullscreenPresenter, 
                viewerTitleParameters);
            // These presenter handlers reset the full-screen index when the presenter closes and
            // relay archive viewer open and close notifications.
            fullscreenPresenter.FullScreenClosed += FullscreenPresenterOnClosed;
            fullscreenPresenter.VideoViewerPresented += OnVideoViewerPresented;
            fullscreenPresenter.PresentedElementHidden += OnPresentedElementHidden;
            // Starts outside full-screen mode; IsGridInFullScreenMode compares this with -1.
            FullScreenPlaceIndex = -1;
        }

        /// <summary>
        /// Drops subscribers of the listed events, disposes the guardian if it was created and
        /// clears the applied monitor info flag.
        /// </summary>
        public void Dispose()
        {
            ViewConfigChanged = null;
            GridModeChanged = null;
            GridPlaced = null;
            ViewersDisplacementFinished = null;
            MonitorInfoChanged = null;
            CurrentLocalViewChanged = null;
            _guardian?.Dispose();
            _isModifiedSessionMonitorInfoSet = false;
            FullScreenModeChanged = null;
        }

        internal IGuardian Guardian => _guardian;
        
        /// <summary>
        /// Set by ApplyMonitorInfo. While true, AvailableGridTypes is unfiltered and SetGridType
        /// redisplaces even when the type is unchanged. SetupGrid and Dispose clear it.
        /// </summary>
        private bool _isModifiedSessionMonitorInfoSet = false;

        private Gardalor.Config.ICommonConfigReader _commonConfigReader;
        private Gardalor.Config.IChannelsConfigReader _channelsConfigReader;
        private Guardian _guardian;
        private IMonitorConfigProvider _monitorConfigProvider;
        private LocalViewsController _archiveFragmentsModeViewsController;

        /// <summary>
        /// Wires everything that needs the grids provider, in order: config readers and
        /// controllers, then the guardian with alarm settings, then the first grid, then the
        /// remembered view switcher, then the guardian's grids, and finally
        /// ExternalDataInitialized. The guardian is created before InitGrid so SetupGrid can bind
        /// grids to it.
        /// </summary>
        public void Initialize(List<Guid> guardChannels, MissedAlarmController missedAlarmController, IMonitorsEventSender monitorsEventSender,
                               CrossCameraTrackingInGridController crossCameraTrackingInGridController,
                               ICommonConfigReader commonConfigReader, IRtChannelsProvider rtChannelsProvider,
                               AutoSwitcherViewsController autoSwitcherViewsController,
                               IToStringConverter toStringConverter,
                               GridsProvider gridsProvider)
        {
            // The channels config reader wraps the common config reader, so both see the same
            // configuration.
            _commonConfigReader = commonConfigReader;
            _channelsConfigReader = new ChannelsConfigReader(_commonConfigReader);
            _crossCameraTrackingInGridController = crossCameraTrackingInGridController;
            _autoSwitcherViewsController = autoSwitcherViewsController;
            _gridsProvider = gridsProvider;
            _monitorConfigProvider = _guardController.ClientConfigsProvider.MonitorConfigProvider;
            // Alarm behaviour is read once here and fixed into the guardian; later config changes
            // do not reach it through this method.
            var shouldShowAlarmNotification = ShouldShowAlarmNotification();
            var autoAcceptant = GridConfigsProvider.IsAutoAcceptAlarmEnabled;
            var closeAfter = GridConfigsProvider.AutoAcceptAlarmPeriod;
            var showMonitoringAlarmCell = GridConfigsProvider.IsMonitoringAlarmCellEnabled();
            _guardian = new Guardian(this,
                _channelsConfigReader,
                rtChannelsProvider,
                shouldShowAlarmNotification,
                autoAcceptant, 
                closeAfter,
                showMonitoringAlarmCell, toStringConverter);
            _guardian.ChannelEventReceived += ProcessGuardianEvent;
            _guardian.SetGuardChannels(guardChannels, true);
            _guardian.SetMissedAlarmLog(missedAlarmController);
            // Guard channels added or removed by the guardian are announced to other monitors
            // through the monitors event sender.
            _guardian.ChannelAdded += (s, e) => monitorsEventSender.SendEvent(new GuardChannelAddedNotify(e.Value));
            _guardian.ChannelRemoved += (s, e) => monitorsEventSender.SendEvent(new GuardChannelRemovedNotify(e.Value));   
            // Whenever the guard state changes, the guardian gets the controller's current guard
            // channels and the grid context menus are refreshed.
            _guardController.GuardStateChanged += () => SetGuardChannels(_guardController.GuardChannels);
            // An alarm sound is set only when a path is configured; an empty path leaves the
            // guardian's default.
            if (!string.IsNullOrEmpty(_guardController.ClientConfigsProvider.LocalConfig.AlarmSoundFilePath))
            {
                _guardian.SetAlarmSound(_guardController.ClientConfigsProvider.LocalConfig.AlarmSoundFilePath);
            }

            // Creates and initializes the first grid; this sets CurrentGridMode from the monitor
            // config.
            InitGrid(missedAlarmController);
            
            //Устанавливаем вью из запиененного разделела, если он был определен в предыдущей сессии
            _autoSwitcherViewsController.SetAutoSwitchableView(LastViewsSwitcherId);

            // Rebinds the guardian after the view switch above, because the grids may have been
            // replaced or redisplaced.
            _guardian.SetGrids(_gridsProvider.TryGetMonitoringGrid(), _gridsProvider.TryGetAlarmGrid());

            RaiseInitialized();
        }

        /// <summary>
        /// Turns a view received from another user into a local view. If a view with the same cell
        /// configs already exists, it switches to it and reports created=false. Otherwise it adds
        /// the new view under the pinned views, switches to it and reports created=true.
        /// </summary>
        public void AddOrModifyAttachedView(ViewInfo viewInfo, string senderUserName)
        {
            var gridCellConfigs = GridCellParametersToViewCellConfigsConverter.GetViewCellConfigs(viewInfo.GridCells);
            var gridType = viewInfo.GridType;
            // Example: with three views and sender "operator", the name is the default profile
            // name, then 4, then "(operator)".
            var viewName = string.Format(
                "{0} {1} ({2})",
                Localization.Strings.Configurator.MapsConfigEditor.NewProfileDefaultName,
                CurrentViewsController.LocalViewVms.Count + 1,
                senderUserName);

            var newSessionViewInfo = new LocalViewVm(viewInfo.ViewInfoId, viewName, gridType, gridCellConfigs, ViewType.Client);

            // Compares cell configs only, so a view with another name or id but the same cells
            // counts as a match.
            foreach (var sessionViewInfo in CurrentViewsController.LocalViewVms)
            {
                if (!sessionViewInfo.EqualsViewCellConfigs(newSessionViewInfo))
                {
                    continue;
                }

                SetLocalView(sessionViewInfo, CurrentViewsController);

                var localViewCreatedEventArgs = new LocalViewCreatedEventArgs(
                    CurrentLocalViewVm.Name, 
                    CurrentLocalViewVm.ViewCellConfigs.Count, 
                    false);
                LocalViewCreated?.Invoke(localViewCreatedEventArgs);
                return;
            }

            // The measurement is recorded only when a new view is created, not when an existing
            // one is reused.
            MeasurementModule.StartMeasurement("LocalViewCreatedFromChat");

            CurrentViewsController.AddCreatedViewUnderPinned(newSessionViewInfo);
            SetLocalView(newSessionViewInfo, CurrentViewsController);

            var createdEventArgs = new LocalViewCreatedEventArgs(
                CurrentLocalViewVm.Name, 
                CurrentLocalViewVm.ViewCellConfigs.Count, 
                true);
            LocalViewCreated?.Invoke(createdEventArgs);
        }

        /// <summary>
        /// Toggles whether the cell at placeIndex is an alarm cell in the current view and records
        /// the index and the new state as strings in the measurement.
        /// </summary>
        public void SetMonitoringAlarmCell(int placeIndex)
        {
            var currentLocalView = CurrentViewsController.CurrentLocalViewVm;
            var isAlarmCell = currentLocalView.IsAlarmCell(placeIndex);
            currentLocalView.SetCellAlarmStatus(placeIndex, !isAlarmCell);

            string isAlarmCellAfterSwitch = (!isAlarmCell).ToString();
            string placeIndexString = placeIndex.ToString();

            MeasurementModule.StartMeasurement("SwitchAlarmCell", placeIndexString, isAlarmCellAfterSwitch);
        }

        /// <summary>
        /// Counter advanced and wrapped after each successful alarm placement; it is reset to 0
        /// whenever it reaches the number of alarm places.
        /// </summary>
        private int _lastPlacedMonitorAlarmCellIndex;

        /// <summary>
        /// Puts an alarm channel into one of the current view's alarm cells. The places are sorted
        /// ascending, and the first one that is empty, or that holds a viewer the monitoring grid
        /// does not show in alarm mode, is used. Example: places [8,2,5] become [2,5,8]; with 2
        /// holding an alarm viewer and 5 holding a normal one, 5 is chosen. Returns false when
        /// there are no alarm places or all are busy with alarms.
        /// </summary>
        public bool TryPlaceMonitoringAlarmCell(CoreEvent newEvent, AlarmInfo alarmInfo, out int alarmPlacedIndex)
        {
            List<int> alarmPlaces = CurrentViewsController.CurrentLocalViewVm.AlarmPlaces;
            alarmPlaces.Sort();
            alarmPlacedIndex = 0;
            if (!alarmPlaces.Any())
            {
                return false;
            }
            var surveillanceGrid = TryGetSurveillanceGrid();
            var viewersInfo = surveillanceGrid.GetViewersInfo();
            var monitoringGrid = TryGetMonitoringGrid();
            bool isPlacedOnFreeAlarmCell = false;
            if (_lastPlacedMonitorAlarmCellIndex >= alarmPlaces.Count)
            {
                _lastPlacedMonitorAlarmCellIndex = 0;
            }
            // Guards against the counter pointing past a list that shrank since the last
            // placement.
            int alarmPlacedIndexInternal = alarmPlaces[_lastPlacedMonitorAlarmCellIndex];
            foreach (int alarmPlace in alarmPlaces)
            {
                if (viewersInfo.All(t => t.PlaceIndex != alarmPlace))
                {
                    isPlacedOnFreeAlarmCell = true;
                    alarmPlacedIndexInternal = alarmPlace;
                    break;
                }

                if (viewersInfo.Any(t => t.PlaceIndex == alarmPlace && !monitoringGrid.IsViewerInAlarmMode(t.ChannelId)))
                {
                    isPlacedOnFreeAlarmCell = true;
                    alarmPlacedIndexInternal = alarmPlace;
                    break;
                }
            }

            if (!isPlacedOnFreeAlarmCell)
            {
                return false;
            }

            // The chosen cell is overwritten as a realtime viewer of the event's channel.
            PlaceVideoViewer(newEvent, alarmPlacedIndexInternal);
            alarmPlacedIndex = alarmPlacedIndexInternal;
            _lastPlacedMonitorAlarmCellIndex++;
            if (_lastPlacedMonitorAlarmCellIndex >= alarmPlaces.Count)
            {
                _lastPlacedMonitorAlarmCellIndex = 0;
            }
            return true;
        }

        /// <summary>
        /// Puts the channel into the first place without a viewer. Example: in a 2x2 grid (capacity
        /// 4) with viewers at 0, 1 and 3, it goes to 2. Returns false when every place is occupied.
        /// </summary>
        public bool TryPlaceChannel(Guid channel)
        {
            var capacity = GridTypesHelper.TypeCapacity(CurrentLocalViewVm.GridType);
            var surveillanceGrid = TryGetSurveillanceGrid();
            var archiveGrid = TryGetArchiveGrid();
            for (var i = 0; i < capacity; i++)
            {
                // Occupancy comes from the surveillance grid's viewers, not from the view's cell
                // configs.
                if (TryGetChannelId(i, out Guid _))
                {
                    continue;
                }

                var cellConfig = CurrentLocalViewVm.ModifyOrCreateCellConfig(i, channel);
                surveillanceGrid.PutViewer(i, cellConfig);

                // In archive mode, frames and fragments are searched again so the new cell joins
                // the archive playback set.
                archiveGrid?.FindFramesAndFragments();

                RaiseViewConfigChanged();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns -1 when the channel is not on the grid; the grid must exist.
        /// </summary>
        public int FindChannelPlaceIndex(Guid channel)
        {
            var viewersInfo = TryGetSurveillanceGrid().GetViewersInfo();
            var viewerInfo = viewersInfo.FirstOrDefault(gridViewerInfo => gridViewerInfo.ChannelId == channel);
            return viewerInfo?.PlaceIndex ?? -1;
        }

        /// <summary>
        /// Order matters: the views controller copy is made first, so CurrentViewsController
        /// resolves to it once RaiseGridModeChanging stores the new mode; SetupGrid then builds the
        /// grid, passing the previous mode to the provider.
        /// </summary>
        public void SetGridMode(GridModes gridMode)
        {
            UpdateViewsControllerIfNeeded(gridMode);
            var oldGridMode = CurrentGridMode;
            RaiseGridModeChanging(gridMode);
            SetupGrid(oldGridMode);
        }

        /// <summary>
        /// Remembers the camera before the switch, so an archive-fragments grid can open it during
        /// initialization.
        /// </summary>
        public void SetGridMode(GridModes gridMode, Guid selectedCameraId)
        {
            LastSelectedCameraId = selectedCameraId;
            SetGridMode(gridMode);
        }

        /// <summary>
        /// Changes only the configured guard channels; the guardian picks them up through the guard
        /// state change that Initialize subscribed to.
        /// </summary>
        public void SetGuardianMode(Guid channelId, bool isGuardianEnabled)
        {
            if (isGuardianEnabled)
            {
                GridConfigsProvider.AddGuardChannel(channelId);
            }
            else
            {
                GridConfigsProvider.RemoveGuardChannel(channelId);
            }
        }

        /// <summary>
        /// Does nothing before the channels grid exists. A type not allowed in the current mode is
        /// replaced by the allowed type that fits the same channel count, and an unchanged type is
        /// skipped unless monitor info was applied. The new type goes to the provider and the
        /// current view, the server is told unless the mode is remote, and the grid is redisplaced.
        /// </summary>
        public void SetGridType(GridTypes newGridType)
        {
            if (!_gridsProvider.IsChannelsGridInitialized)
            {
                return;
            }
            // Full screen is left first, so the redisplacement works on the normal layout.
            TurnOffFullScreenMode();

            if (!AvailableGridTypes.Contains(newGridType))
            {
                newGridType = GridTypesHelper.GetGridTypeByChannelNum(
                    GridTypesHelper.TypeCapacity(newGridType),
                    AvailableGridTypes);
            }

            if (CurrentGridType == newGridType && !_isModifiedSessionMonitorInfoSet)
            {
                return;
            }

            var archiveGrid = TryGetArchiveGrid();

            _gridsProvider.GridType = newGridType;
            CurrentLocalViewVm.GridType = newGridType;

            if (IsCurrentGridModeNotRemote())
            {
                CoreEventController.GenerateCoreEventOnServer(CoreEvent.CreateSystemEvent(
                    new EnterClientGridEvent((int) newGridType),
                    Support.InitiatorProvider.GetInitiator()));
            }

            var surveillanceGrid = TryGetSurveillanceGrid();
            // An archive grid redisplaces and then searches frames and fragments again. Otherwise,
            // every cell within the new capacity is forced back to realtime before the
            // surveillance grid redisplaces.
            if (archiveGrid != null)
            {
                archiveGrid.BulkDisplacement(CurrentLocalViewVm, () => archiveGrid.FindFramesAndFragments());
            }
            else if (surveillanceGrid != null)
            {
                int typeCapacity = GridTypesHelper.TypeCapacity(newGridType);
                for (var i = 0; i < typeCapacity; i++)
                {
                    var cellConfig = surveillanceGrid.TryGetVideoViewerConfig(i);
                    if (cellConfig == null)
                    {
                        continue;
                    }

                    if (cellConfig.Mode != GridCellMode.Realtime)
                    {
                        cellConfig.Mode = GridCellMode.Realtime;
                    }
                }

                surveillanceGrid.BulkDisplacement(CurrentLocalViewVm);
            }
            
            RaiseViewConfigChanged();
        }

        /// <summary>
        /// Shows the given cameras in a view sized for their count. If a view with that grid type
        /// and those channels exists, it is selected; otherwise a new view named with the next
        /// number is added, becomes current and receives the channels. An active view switcher is
        /// stopped before the new view is made current. The caller's list can be shortened by
        /// SetChannels.
        /// </summary>
        public void SetChannelsInOptimalView(List<Guid> channels)
        {
            TurnOffFullScreenMode();
            // Example: five channels lead to the smallest available type that holds at least five,
            // as chosen by GetGridTypeByChannelNum.
            var gridType = GridTypesHelper.GetGridTypeByChannelNum(channels.Count, AvailableGridTypes);
            var viewName = string.Format("{0} {1}", Localization.Strings.GUI.ClientViews.MyLocalView, CurrentViewsController.LocalViewVms.Count + 1);
            var localViewVm = new LocalViewVm(Guid.NewGuid(), viewName, gridType, ViewType.Client);

            MeasurementModule.StartMeasurement("LocalViewCreatedFromCameras");

            var existedViewId = CurrentViewsController.GetViewIdIfViewExists(gridType, channels);
            // GetViewIdIfViewExists returns Guid.Empty when no matching view exists, which means a
            // new view is added.
            bool isViewAdded = existedViewId == Guid.Empty;
            if (isViewAdded)
            {
                CurrentViewsController.AddCreatedViewUnderPinned(localViewVm);
                if (LastViewsSwitcherId != Guid.Empty)
                {
                    _autoSwitcherViewsController.StopAutoSwitchableView();
                }
                CurrentViewsController.CurrentLocalViewVm = localViewVm;     
                CurrentLocalViewChanged?.Invoke();

                var surveillanceGridEx = TryGetSurveillanceGrid();
                // Without a surveillance grid the new view is kept but neither the server event
                // nor LocalViewCreated is raised.
                if (surveillanceGridEx == null)
                {
                    return;
                }

                surveillanceGridEx.GridType = gridType;
                SetChannels(channels);
            }
            else
            {
                SetView(existedViewId);
            }

            if (IsCurrentGridModeNotRemote())
            {
                CoreEventController.GenerateCoreEventOnServer(CoreEvent.CreateSystemEvent(
                    new EnterClientGridEvent((int) gridType),
                    Support.InitiatorProvider.GetInitiator()));
            }

            var localViewCreatedEventArgs = new LocalViewCreatedEventArgs(
                CurrentLocalViewVm.Name, 
                CurrentLocalViewVm.ViewCellConfigs.Count, 
                isViewAdded);
            LocalViewCreated?.Invoke(localViewCreatedEventArgs);
        }

        /// <summary>
        /// Rearranges the current view to show the given channels and redisplaces the grid; in
        /// archive mode the archive grid re-searches frames after the displacement. The list passed
        /// in is edited in place.
        /// </summary>
        public void SetChannels(List<Guid> channels)
        {
            var surveillanceGrid = TryGetSurveillanceGrid();
            if (surveillanceGrid == null)
            {
                return;
            }

            TurnOffFullScreenMode();

            var typeNameClient = surveillanceGrid.GridType.ToString();
            MeasurementModule.StartMeasurement("SetChannelsInCurrentGridFromWindow", typeNameClient);

            PrepareChannelsAndSetInView(channels, surveillanceGrid);

            surveillanceGrid.BulkDisplacement(CurrentLocalViewVm, () => TryGetArchiveGrid()?.FindFramesAndFragments());
            RaiseViewConfigChanged();
        }

        /// <summary>
        /// Returns null when there is no surveillance grid or placeIndex is at or beyond the grid
        /// capacity; otherwise the cell at placeIndex is created or updated with the channel and
        /// mode, and the change is announced. Only the view's config changes; the caller pushes it
        /// to the grid.
        /// </summary>
        public GridCellConfig TryModifyCellConfig(int placeIndex, GridCellMode mode, Guid channelId)
        {
            var surveillanceGrid = TryGetSurveillanceGrid();
            if (surveillanceGrid == null)
            {
                return null;
            }

            var capacity = GridTypesHelper.TypeCapacity(surveillanceGrid.GridType);
            if (placeIndex >= capacity)
            {
                return null;
            }

            var cellConfig = CurrentLocalViewVm.ModifyOrCreateCellConfig(placeIndex, channelId);
            cellConfig.Mode = mode;
            RaiseViewConfigChanged();

            return cellConfig;
        }

        /// <summary>
        /// Removes the view's cell at placeIndex if it is within capacity and reports whether
        /// RemoveCellConfigByPosition found one; false also covers a missing grid or an
        /// out-of-range index.
        /// </summary>
        public bool TryRemoveCellConfig(int placeIndex)
        {
            var surveillanceGrid = TryGetSurveillanceGrid();
            if (surveillanceGrid == null)
            {
                return false;
            }

            var capacity = GridTypesHelper.TypeCapacity(surveillanceGrid.GridType);
            if (placeIndex >= capacity)
            {
                return false;
            }

            var result = CurrentLocalViewVm.RemoveCellConfigByPosition(placeIndex);
            RaiseViewConfigChanged();

            return result;
        }

        /// <summary>
        /// Looks the place up in the grid's viewers; a negative index, a missing grid or an empty
        /// place gives false with Guid.Empty.
        /// </summary>
        public bool TryGetChannelId(int placeIndex, out Guid channelId)
        {
            channelId = Guid.Empty;
            var surveillanceGrid = TryGetSurveillanceGrid();
            if (surveillanceGrid == null)
            {
                return false;
            }

            if (placeIndex < 0)
            {
                return false;
            }
            
            var videoInfo = surveillanceGrid.GetViewersInfo()?.Find(info => info.PlaceIndex == placeIndex);
            if (videoInfo == null)
            {
                return false;
            }

            channelId = videoInfo.ChannelId;
            return true;
        }

        /// <summary>
        /// Acts as a toggle. A 1x1 grid is ignored, the overview monitor takes the request when it
        /// is enabled, and a grid already in full screen leaves it. Otherwise the grid enlarges the
        /// viewer, and the index is stored only if the grid accepts.
        /// </summary>
        public void TurnOnFullScreenMode(int placeIndex)
        {
            if (CurrentLocalViewVm.GridType == GridTypes.G_1X1)
            {
                return;
            }

            if (TryOpenFullscreenOnOverviewMonitor(placeIndex))
            {
                return;
            }
            var surveillanceGrid = TryGetSurveillanceGrid();
            if (surveillanceGrid == null)
            {
                return;
            }

            RaiseViewConfigChanged();
            if (IsGridInFullScreenMode)
            {
                TurnOffFullScreenMode();
                return;
            }

            // Size change handlers are off while the layout changes, so intermediate sizes do not
            // trigger their work; they are turned back on whether or not full screen succeeded.
            surveillanceGrid.SizeChangeHandlersDisabled = true;
            if (surveillanceGrid.TurnOnFullScreenMode(placeIndex))
            {
                FullScreenPlaceIndex = placeIndex;
                surveillanceGrid.UpdateVideoViewersContextMenu();
                RaiseFullScreenModeChanged();
            }
            surveillanceGrid.SizeChangeHandlersDisabled = false;
        }

        /// <summary>
        /// Sends the cell at placeIndex to the overview monitor instead of enlarging it locally,
        /// only in Alarm or Surveillance mode with an overview monitor enabled. The config comes
        /// from the surveillance grid or, when absent, from the alarm grid's view info.
        /// </summary>
        public bool TryOpenFullscreenOnOverviewMonitor(int placeIndex)
        {
            var shouldOpenOnOverviewMonitor = _monitorConfigProvider.IsOverviewMonitorEnabled&&
                (CurrentGridMode == GridModes.Alarm ||
                CurrentGridMode == GridModes.Surveillance);
            
            if (!shouldOpenOnOverviewMonitor)
            {
                return false;
            }

            var gridConfig = TryGetSurveillanceGrid()?.TryGetVideoViewerConfig(placeIndex);
            if (gridConfig == null)
            {
                var currentViewInfo = _gridsProvider.TryGetAlarmGrid()?.GetViewInfo();
                var viewParam =
                    currentViewInfo?.GridCells?.FirstOrDefault(g => g != null && g.CellIndex == placeIndex);

                if (viewParam == null)
                {
                    return false;
                }

                // Builds a config from the alarm grid cell: an archive cell keeps its saved speed
                // and start time and is set to play at once, and other cells are realtime.
                gridConfig = new GridCellConfig
                {
                    ChannelGuid = viewParam.ChannelId,
                    Mode = viewParam.IsArchive ? GridCellMode.Archive : GridCellMode.Realtime,
                    ArchivePlayParams =
                    {
                        PlaySpeed = viewParam.ArchivePlaySpeed,
                        PlayingStatus = Archiving.ArchiveAction.Play,
                        PlayTime = viewParam.ArchiveStartTime,
                        AutoStartPlaying = true
                    }
                };
            }
            else
            {
                // A copied config starts playing on the other monitor only if it was playing or
                // rewinding here.
                var archivePlayParams = gridConfig.ArchivePlayParams;
                archivePlayParams.AutoStartPlaying = archivePlayParams.PlayingStatus == Archiving.ArchiveAction.Play 
                                                     || archivePlayParams.PlayingStatus == Archiving.ArchiveAction.Rewind;
            }

            var interClientEventOpenChannelInObservedMonitor = new InterClientEventOpenChannelInObservedMonitor(gridConfig, _monitorConfigProvider.OverviewMonitorNumber);
            _multiMonitorsController?.SendEvent(interClientEventOpenChannelInObservedMonitor);
            return true;
        }

        /// <summary>
        /// Does nothing when not in full screen or without a surveillance grid; otherwise restores
        /// the layout with size handlers off and resets the index to -1.
        /// </summary>
        public void TurnOffFullScreenMode()
        {
            if (!IsGridInFullScreenMode)
            {
                return;
            }

            var surveillanceGrid = TryGetSurveillanceGrid();
            if (surveillanceGrid == null)
            {
                return;
            }

            surveillanceGrid.SizeChangeHandlersDisabled = true;
            surveillanceGrid.TurnOffFullScreenMode();
            FullScreenPlaceIndex = -1;
            surveillanceGrid.UpdateVideoViewersContextMenu();
            RaiseFullScreenModeChanged();
            surveillanceGrid.SizeChangeHandlersDisabled = false;
        }

        /// <summary>
        /// Switches to Surveillance if needed and reports whether the grid ended up in that mode;
        /// grid initialization can set another mode, for example Alarm when the new grid is an
        /// alarm grid.
        /// </summary>
        public bool TryPrepareForExternalOperation()
        {
            if (CurrentGridMode != GridModes.Surveillance)
            {
                SetGridMode(GridModes.Surveillance);
            }
            return CurrentGridMode == GridModes.Surveillance;
        }
        
        /// <summary>
        /// In remote and alarm modes only the monitoring session's view data is changed. Otherwise
        /// it first switches to Surveillance, stops if that fails, then changes the session and
        /// redraws the grid from the monitoring view.
        /// </summary>
        public void SetMonitoringViewInfo(ViewInfo viewInfo)
        {
            var isCurrentModeWithProgram = CurrentGridMode == GridModes.RemoteClientMain || 
                                           CurrentGridMode == GridModes.RemoteClientFull || 
                                           CurrentGridMode == GridModes.Alarm;
            TurnOffFullScreenMode();
            if (isCurrentModeWithProgram)
            {               
                ModifyMonitoringViewSession(viewInfo);
            }
            else
            {
                if (!TryPrepareForExternalOperation())
                {
                    return;
                }
                ModifyMonitoringViewSession(viewInfo);
                UpdateChannelsGrid(MonitoringViewsController);
            }
        }

        private readonly IProductTypeServicesProvider _productTypeServicesProvider;

        /// <summary>
        /// Describes the monitoring views for this client's monitor together with the current mode;
        /// the product-type flag controls what GetMonitorInfo includes.
        /// </summary>
        public ClientMonitorInfo GetClientMonitorInfo()
        {
            var clientId = MultiMonitorsController.CurrentClientCreatedOnMonitor;
            var isProductTypeServicesEnabled = _productTypeServicesProvider.GetProductType().IsEdsRussiaServiceEnabled();
            return new ClientMonitorInfo(MonitoringViewsController.GetMonitorInfo(clientId, isProductTypeServicesEnabled), CurrentGridMode);
        }

        /// <summary>
        /// Same as GetClientMonitorInfo but reads the views of the current mode's controller and
        /// returns no mode.
        /// </summary>
        public MonitorInfo GetCurrentMonitorInfo()
        {
            var clientId = MultiMonitorsController.CurrentClientCreatedOnMonitor;
            var isProductTypeServicesEnabled = _productTypeServicesProvider.GetProductType().IsEdsRussiaServiceEnabled();
            return CurrentViewsController.GetMonitorInfo(clientId, isProductTypeServicesEnabled);
        }

        /// <summary>
        /// Replaces every view of the current controller with views from the given monitor info,
        /// numbering them from 1 in order. It then sets the flag that lifts grid type filtering and
        /// notifies listeners of the new info and grid types.
        /// </summary>
        public void ApplyMonitorInfo(MonitorInfo monitorInfo)
        {
            _isModifiedSessionMonitorInfoSet = true;
            var viewLists = CurrentViewsController.ViewVms;
            viewLists.Clear();
            foreach (var viewInfo in monitorInfo.ViewInfos)
            {
                var viewCounter = viewLists.Count + 1;
                var newLocalViewVm = ViewInfoToLocalViewVmConverter.Converter(viewInfo, viewCounter);
                viewLists.Add(newLocalViewVm);
            }

            MonitorInfoChanged?.Invoke(monitorInfo);
            AvailableGridTypesChanged?.Invoke();
        }

        /// <summary>
        /// Makes viewInfo the current monitoring view without redisplacing any grid. If the stored
        /// view already matches it, nothing else changes. Otherwise all cells shown for the view
        /// are removed and rebuilt from viewInfo's cells, skipping cells whose channel is
        /// Guid.Empty.
        /// </summary>
        public void ModifyMonitoringViewSession(ViewInfo viewInfo)
        {
            SetView(viewInfo, MonitoringViewsController, false);
            MonitoringViewsController.CurrentLocalViewVm.GridType = viewInfo.GridType;
            if (MonitoringViewsController.GetViewInfo(MonitoringViewsController.CurrentLocalViewVm).IsSimilar(viewInfo))
            {
                return;
            }

            foreach (var gridViewerInfo in MonitoringViewsController.GetViewersInfoForCurrentView())
            {
                MonitoringViewsController.CurrentLocalViewVm.RemoveCellConfigByPosition(gridViewerInfo.PlaceIndex);
            }

            foreach (var gridCell in viewInfo.GridCells)
            {
                if (gridCell.ChannelId == Guid.Empty)
                {
                    continue;
                }

                MonitoringViewsController.CurrentLocalViewVm.ModifyOrCreateCellConfig(gridCell.CellIndex,
                    gridCell.ChannelId);
            }
        }

        /// <summary>
        /// In Alarm mode the view comes from the alarm grid, which must exist; other modes read the
        /// current controller's view.
        /// </summary>
        public ViewInfo GetCurrentViewInfo()
        {
            if (CurrentGridMode != GridModes.Alarm)
            {
                return CurrentViewsController.GetViewInfo(CurrentLocalViewVm);
            }

            return _gridsProvider.TryGetAlarmGrid().GetViewInfo();
        }

        /// <summary>
        /// Places a realtime viewer only if the cell config could be written, so indexes beyond
        /// capacity are ignored.
        /// </summary>
        public void PutRealtimeViewer(int placeIndex, Guid channelId)
        {
            var cellConfig = TryModifyCellConfig(placeIndex, GridCellMode.Realtime, channelId);
            if (cellConfig == null)
            {
                return;
            }

            TryGetSurveillanceGrid().PutViewer(placeIndex, cellConfig);
            RaiseViewConfigChanged();
        }

        /// <summary>
        /// A null start time or speed keeps the values already in the cell. Auto start also sets
        /// the status to Play, so the viewer begins playing once placed.
        /// </summary>
        public void PutArchiveViewer(int placeIndex, Guid channelId, DateTime? startTime, double? speed, bool autoStartPlaying = false)
        {
            var cellConfig = TryModifyCellConfig(placeIndex, GridCellMode.Archive, channelId);
            if (cellConfig == null)
            {
                return;
            }

            if (startTime != null)
            {
                cellConfig.ArchivePlayParams.PlayTime = startTime;
            }
            if (speed != null)
            {
                cellConfig.ArchivePlayParams.PlaySpeed = speed;
            }
            cellConfig.ArchivePlayParams.AutoStartPlaying = autoStartPlaying;

            if (autoStartPlaying)
            {
                cellConfig.ArchivePlayParams.PlayingStatus = Archiving.ArchiveAction.Play;
            }

            TryGetSurveillanceGrid().PutViewer(placeIndex, cellConfig);

            RaiseViewConfigChanged();
        }

        /// <summary>
        /// Clears the view's cell and the grid place, then refreshes archive frames so the removed
        /// channel leaves archive playback.
        /// </summary>
        public void RemoveViewer(int placeIndex)
        {
            var surveillanceGrid = TryGetSurveillanceGrid();
            if (surveillanceGrid == null)
            {
                return;
            }

            TryRemoveCellConfig(placeIndex);
            surveillanceGrid.PutViewer(placeIndex, null);
            TryGetArchiveGrid()?.FindFramesAndFragments();

            RaiseViewConfigChanged();
        }

        /// <summary>
        /// Before Initialize the guardian is null and only the context menus are refreshed.
        /// </summary>
        public void SetGuardChannels(List<Guid> guardChannels, bool needGenerateEvent = true)
        {
            _guardian?.SetGuardChannels(guardChannels, needGenerateEvent);
            UpdateGridsContextMenu();
        }

        /// <summary>
        /// Needs Initialize to have created the guardian.
        /// </summary>
        public void ProcessGuardianEvent(CoreEvent ev)
        {
            _guardian.ProcessEvent(ev);
        }

        /// <summary>
        /// When not in Archive mode, the result is queued to run after the archive grid finishes
        /// its displacement, and the mode is switched; otherwise it is shown at once.
        /// </summary>
        public void ShowInteractiveSearchResult(Guid channelId, DateTime timeStamp, Rect position)
        {
            if (CurrentGridMode != GridModes.Archive)
            {
                ViewersDisplacementFinished += () => ShowInteractiveSearchResultInternal(channelId, timeStamp, position);
                SetGridMode(GridModes.Archive);
                return;
            }

            ShowInteractiveSearchResultInternal(channelId, timeStamp, position);
        }

        /// <summary>
        /// Makes sure the channel is on the grid in archive mode, seeks its archive cell to
        /// timestamp and enlarges it. Full screen is turned off first because TurnOnFullScreenMode
        /// would otherwise treat the call as a toggle and close it. Returns false when no position
        /// is found.
        /// </summary>
        public bool OpenChannelInFullScreen(Guid channelId, DateTime timestamp)
        {
            var position = FindPositionToInsert(channelId);
            if (position == -1)
            {
                return false;
            }

            var cellConfig = TryGetSurveillanceGrid()?.TryGetVideoViewerConfig(position);
            if (cellConfig != null && cellConfig.Mode == GridCellMode.Archive)
            {
                cellConfig.ArchivePlayParams.PlayTime = timestamp;
                TryGetSurveillanceGrid().PutViewer(position, cellConfig);
            }

            TurnOffFullScreenMode();
            TurnOnFullScreenMode(position);
            return true;
        }

        /// <summary>
        /// Selects the viewer showing the channel; if the channel is not shown, any selection is
        /// cleared and false is returned.
        /// </summary>
        public bool TrySelectViewerByChannelId(Guid channelId)
        {
            var surveillanceGrid = TryGetSurveillanceGrid();
            if (surveillanceGrid == null)
            {
                return false;
            }

            var viewerInfo = surveillanceGrid.GetViewersInfo().Find(info => info.ChannelId == channelId);
            if (viewerInfo != null)
            {
                return surveillanceGrid.TrySelectViewer(viewerInfo.PlaceIndex);
            }

            surveillanceGrid.UnselectViewer();
            return false;
        }

        /// <summary>
        /// Wraps selection around the grid: moving past the last place selects the first viewer in
        /// the grid's list, and moving before the first selects the last. Nothing happens when
        /// there are no viewers.
        /// </summary>
        public void SelectViewerWhenSelectionIndexExceeded(bool exceededLastPlace)
        {
            var surveillanceGrid = TryGetSurveillanceGrid();
            if (surveillanceGrid == null)
            {
                return;
            }

            List<GridViewerInfo> viewerInfos = surveillanceGrid.GetViewersInfo();
            if (!viewerInfos.Any())
            {
                return;
            }

            var placeIndex = exceededLastPlace ? viewerInfos.First().PlaceIndex : viewerInfos.Last().PlaceIndex;
            surveillanceGrid.TrySelectViewer(placeIndex);
        }
        
        public void OnInputControllerActions(object sender, EventArg<List<ActivatedAction>> arg)
        {
            TryGetSurveillanceGrid()?.OnInputControllerActions(sender, arg);
        }
        
        public void SelectFirstViewer()
        {
            var surveillanceGrid = TryGetSurveillanceGrid();
            if (surveillanceGrid == null)
            {
                return;
            }

            List<GridViewerInfo> viewerInfos = surveillanceGrid.GetViewersInfo();
            if (viewerInfos.Any())
            {
                surveillanceGrid.TrySelectViewer(viewerInfos.First().PlaceIndex);
            }
        }

        public void SelectLastViewer()
        {
            var surveillanceGrid = TryGetSurveillanceGrid();
            if (surveillanceGrid == null)
            {
                return;
            }

            List<GridViewerInfo> viewerInfos = surveillanceGrid.GetViewersInfo();
            if (viewerInfos.Any())
            {
                surveillanceGrid.TrySelectViewer(viewerInfos.Last().PlaceIndex);
            }
        }

        public void UnselectViewer()
        {
            TryGetSurveillanceGrid()?.UnselectViewer();
        }

        public List<Guid> GetChannels()
        {
            var surveillanceGrid = TryGetSurveillanceGrid();
            if (surveillanceGrid == null)
            {
                return new List<Guid>();
            }

            var viewersInfo = surveillanceGrid.GetViewersInfo();
            return viewersInfo.Select(gridViewerInfo => gridViewerInfo.ChannelId).ToList();
        }

        public void ClearVisualizators()
        {
            TryGetArchiveGrid()?.ClearVisualizers();
        }

        public List<GridViewerInfo> GetAllGridViewers()
        {
            return CurrentViewsController.GetViewersInfoForCurrentView();
        }

        public GridViewerInfo GetGridViewerOrDefault(int placeIndex)
        {
            return CurrentViewsController.GetViewersInfoForCurrentView()
                .FirstOrDefault(v => v.PlaceIndex == placeIndex);
        }

        /// <summary>
        /// Starts tracking from the viewer at placeIndex. Archive viewers track from their play
        /// time and realtime viewers from the current UTC time. In Archive mode pending
        /// displacement handlers are dropped and the archive grid runs the tracking; in other modes
        /// the surveillance grid does it as a RealtimeGrid.
        /// </summary>
        public void StartCrossCameraTracking(int placeIndex)
        {
            if (!TryGetChannelId(placeIndex, out Guid channelId))
            {
                return;
            }

            var gridEx = TryGetSurveillanceGrid();
            GridViewerInfo info = gridEx.GetViewersInfo().Find(info1 => info1.PlaceIndex == placeIndex);
            var timestamp = info.Mode == GridCellMode.Archive ? info.ArchivePlayTime : (DateTime?)(DateTime.UtcNow);
            if (CurrentGridMode == GridModes.Archive)
            {
                ViewersDisplacementFinished = null;
                (TryGetArchiveGrid() as ArchiveGrid).StartCrossCameraTracking(channelId, timestamp, placeIndex, _helpConstructor, _crossCameraTrackingInGridController);
                return;
            }
            (gridEx as RealtimeGrid).StartCrossCameraTracking(channelId, timestamp, placeIndex, _helpConstructor, _crossCameraTrackingInGridController);
        }

        /// <summary>
        /// Works only in Archive mode when the archive grid provides a play panel. A new panel
        /// controller shows the panel now and again on each mouse move over the surveillance grid.
        /// </summary>
        public void ShowArchivePlayPanel()
        {
            var archivePlayPanel = GetArchivePlayPanelOrDefault();
            if (archivePlayPanel == null)
            {
                return;
            }

            var surveillanceGrid = _gridsProvider.GetSurveillanceGrid() as SurveillanceGrid;
            _archivePlayPanelController = new ArchivePlayPanelController(archivePlayPanel);
            surveillanceGrid.OnGridMouseMove += _archivePlayPanelController.ShowArchivePlayPanel;
            _archivePlayPanelController.ShowArchivePlayPanel();
        }

        /// <summary>
        /// Relies on ShowArchivePlayPanel having created the controller; it hides the panel, stops
        /// the mouse-move hook and disposes the controller.
        /// </summary>
        public void CollapseArchivePlayPanel()
        {
            if (GetArchivePlayPanelOrDefault() == null)
            {
                return;
            }

            _archivePlayPanelController.CollapseArchivePlayPanel();
            var surveillanceGrid = _gridsProvider.GetSurveillanceGrid() as SurveillanceGrid;
            surveillanceGrid.OnGridMouseMove -= _archivePlayPanelController.ShowArchivePlayPanel;
            _archivePlayPanelController.Dispose();
        }

        /// <summary>
        /// Other monitors get the first chance to take the selection; only if none does, selection
        /// wraps within this grid.
        /// </summary>
        public void SurveillanceGridOnViewerSelectionIndexExceeded(bool exceededLastPlace)
        {
            if (_multiMonitorsController.ScrollMonitorsSelection(exceededLastPlace))
            {
                return;
            }
            SelectViewerWhenSelectionIndexExceeded(exceededLastPlace);
        }

        public void RaiseViewConfigChanged()
        {
            ViewConfigChanged?.Invoke();
        }

        /// <summary>
        /// Both overloads use the current mode's views controller and redisplace the grid.
        /// </summary>
        public void SetView(ViewInfo viewInfo)
        {
            SetView(viewInfo, CurrentViewsController);
        }

        public void SetView(Guid viewId)
        {
            SetView(viewId, CurrentViewsController);
        }

        /// <summary>
        /// Called by the view auto switcher; ignored until the grid is initialized, and unknown
        /// view ids are ignored.
        /// </summary>
        public void SetLocalViewFromAutoSwitchableView(Guid localViewId)
        {
            if (!_gridsProvider.IsChannelsGridInitialized)
            {
                return;
            }
            TurnOffFullScreenMode();
            var localViewVm = CurrentViewsController.LocalViewVms.FirstOrDefault(view => view.Id == localViewId);
            if (localViewVm != null)
            {
                SetLocalView(localViewVm, CurrentViewsController);
            }
        }

        /// <summary>
        /// Writes the overview cell at place 0 of the current view and shows it on the monitoring
        /// grid if one exists.
        /// </summary>
        public void TryPlaceOverviewCell(GridCellConfig gridCellConfig)
        {
            var viewCellConfig = new ViewCellConfig(0, gridCellConfig);
            CurrentViewsController.CurrentLocalViewVm.ModifyOrCreateCellConfig(viewCellConfig);
            TryGetMonitoringGrid()?.PutViewer(0, gridCellConfig);
        }

        /// <summary>
        /// Selects the view with the same id, first converting and adding it under the pinned views
        /// when the controller has none, numbered after the existing views.
        /// </summary>
        private void SetView(ViewInfo viewInfo, LocalViewsController localViewsController, bool needDisplacement = true)
        {
            var selectedView = localViewsController.LocalViewVms.Find(a => a.Id == viewInfo.ViewInfoId);
            if (selectedView == null)
            {
                var localViewCounter = localViewsController.LocalViewVms.Count + 1;
                selectedView = ViewInfoToLocalViewVmConverter.Converter(viewInfo, localViewCounter);
                localViewsController.AddCreatedViewUnderPinned(selectedView);
            }

            SetView(selectedView.Id, localViewsController, needDisplacement);
        }

        /// <summary>
        /// An auto-switchable view is handed to the auto switcher instead of being shown directly.
        /// Picking a plain local view on the monitoring controller stops auto switching. Unknown
        /// ids do nothing.
        /// </summary>
        private void SetView(Guid viewId, LocalViewsController localViewsController, bool needDisplacement = true)
        {
            if (!_gridsProvider.IsChannelsGridInitialized)
            {
                return;
            }
            TurnOffFullScreenMode();
            var viewVm = localViewsController.ViewVms.FirstOrDefault(view => view.Id == viewId);
            if (viewVm is AutoSwitchableViewVm)
            {
                _autoSwitcherViewsController.SetAutoSwitchableView(viewVm.Id);
                return;
            }

            var localViewVm = viewVm as LocalViewVm;
            if (localViewVm == null)
            {
                return;
            }
            if (localViewsController == MonitoringViewsController)
            {
                _autoSwitcherViewsController.StopAutoSwitchableView();
            }
            SetLocalView(localViewVm, localViewsController, needDisplacement);
        }

        /// <summary>
        /// Resets the previous view if needed, makes the new one current and, when needDisplacement
        /// is set, syncs the grid type and redisplaces the archive or surveillance grid.
        /// CurrentLocalViewChanged fires only while no view switcher is remembered. The server is
        /// told about the grid type unless the mode is remote.
        /// </summary>
        private void SetLocalView(LocalViewVm newLocalViewVm, LocalViewsController localViewsController, bool needDisplacement = true)
        {
        
            localViewsController.CurrentLocalViewVm.ResetLocalViewIfNeeded();
            localViewsController.CurrentLocalViewVm = newLocalViewVm;

            if (LastViewsSwitcherId == Guid.Empty)
            {
                CurrentLocalViewChanged?.Invoke();
            }

            if (IsCurrentGridModeNotRemote())
            {
                CoreEventController.GenerateCoreEventOnServer(CoreEvent.CreateSystemEvent(
                    new EnterClientGridEvent((int) newLocalViewVm.GridType),
                    Support.InitiatorProvider.GetInitiator()));
            }

            if (needDisplacement)
            {
                CurrentGridType = newLocalViewVm.GridType;

                var archiveGrid = TryGetArchiveGrid();
                if (archiveGrid != null)
                {
                    // The archive grid searches frames and fragments after the displacement
                    // completes so it works on the new cells.
                    archiveGrid.BulkDisplacement(localViewsController.CurrentLocalViewVm, () => archiveGrid.FindFramesAndFragments());
                }
                else
                {
                    TryGetSurveillanceGrid()?.BulkDisplacement(localViewsController.CurrentLocalViewVm);
                }
            }

            RaiseViewConfigChanged();
        }

        private bool IsCurrentGridModeNotRemote()
        {
            return CurrentGridMode != GridModes.RemoteClientMain && CurrentGridMode != GridModes.RemoteClientFull;
        }

        /// <summary>
        /// Returns where the channel is shown, placing it first if needed, and makes that cell
        /// archive unless the mode is ViewSwitcher. A new channel goes to the first free place:
        /// with viewers at 0 and 1 in a 2x2 grid it goes to 2. When every place is taken, position
        /// stays 0 and cell 0 is replaced. Returns -1 with no grid or if the viewer cannot be found
        /// after placing.
        /// </summary>
        private int FindPositionToInsert(Guid channelId)
        {
            var surveillanceGrid = TryGetSurveillanceGrid();
            if (surveillanceGrid == null)
            {
                return -1;
            }

            var viewersInfo = surveillanceGrid.GetViewersInfo();
            var viewerInfo = viewersInfo.Find(info => info.ChannelId == channelId);
            var position = 0;
            GridCellConfig cellConfig;
           if (viewerInfo == null)
           {
               for (var capacityIndex = 0; 
                    capacityIndex < GridTypesHelper.TypeCapacity(surveillanceGrid.GridType); 
                    capacityIndex++)
               {
                   if (viewersInfo.Find(info => info.PlaceIndex == capacityIndex) != null)
                   {
                       continue;
                   }

                   position = capacityIndex;
                   break;
               }

               cellConfig = CurrentLocalViewVm.ModifyOrCreateCellConfig(position, channelId);
               surveillanceGrid.PutViewer(position, cellConfig);

               viewerInfo = surveillanceGrid.GetViewersInfo().Find(info => info.ChannelId == channelId);
           }
           else
           {
                position = viewerInfo.PlaceIndex;
           }

            if (viewerInfo == null)
            {
                return -1;
            }
            if (viewerInfo.Mode != GridCellMode.Archive && CurrentGridMode != GridModes.ViewSwitcher)
            {
                var archiveCellConfig = CurrentLocalViewVm.ModifyOrCreateCellConfig(position, channelId);
                archiveCellConfig.Mode = GridCellMode.Archive;
                surveillanceGrid.PutViewer(position, archiveCellConfig);
            }
        
            return position;
        }

        /// <summary>
        /// Clears the queued displacement handlers so this runs once, ensures the channel is on the
        /// grid, then leaves full screen, searches frames at timeStamp and shows the result at
        /// position.
        /// </summary>
        private void ShowInteractiveSearchResultInternal(Guid channelId, DateTime timeStamp, Rect position)
        {
            ViewersDisplacementFinished = null;
            var placeIndex = FindPositionToInsert(channelId);
            if (placeIndex == -1)
            {
                return;
            }

            var archiveGrid = TryGetArchiveGrid();
            if (archiveGrid == null)
            {
                return;
            }

            archiveGrid.TurnOffFullScreenMode();
            archiveGrid.FindFramesAndFragments(timeStamp);
            archiveGrid.ShowInteractiveSearchResult(placeIndex, timeStamp, position);
            RaiseViewConfigChanged();
        }

        /// <summary>
        /// Each entry into Archive, remote or ArchiveFragments mode takes a fresh copy of the local
        /// views, so edits in those modes stay off the monitoring views. The archive copy starts on
        /// the view that is current in monitoring, matched by id.
        /// </summary>
        private void UpdateViewsControllerIfNeeded(GridModes gridMode)
        {
            if (gridMode == GridModes.Archive)
            {
                ArchiveViewsController = LocalViewsProvider.GetCopyLocalViewsController();
                var currentViewId = MonitoringViewsController.CurrentLocalViewVm.Id;
                ArchiveViewsController.CurrentLocalViewVm = ArchiveViewsController.LocalViewVms.FirstOrDefault(view => view.Id == currentViewId);
            }
            else if (gridMode == GridModes.RemoteClientMain || gridMode == GridModes.RemoteClientFull)
            {
                RemoteViewsController = LocalViewsProvider.GetCopyLocalViewsController();
            }
            else if (gridMode == GridModes.ArchiveFragments)
            {
                _archiveFragmentsModeViewsController = LocalViewsProvider.GetCopyLocalViewsController();
            }
        }

        /// <summary>
        /// Overwrites the chosen cell with a realtime viewer of the event's channel.
        /// </summary>
        private void PlaceVideoViewer(CoreEvent newEvent, int selectedEntryPlace)
        {
            var channelId = newEvent.ChannelId;
            var cellConfig = TryModifyCellConfig(selectedEntryPlace, GridCellMode.Realtime, channelId);

            TryGetSurveillanceGrid().PutViewer(selectedEntryPlace, cellConfig);
            RaiseViewConfigChanged();
        }

        /// <summary>
        /// Uses the current view of the given controller to set the grid type and redisplace the
        /// surveillance grid.
        /// </summary>
        private void UpdateChannelsGrid(LocalViewsController localViewsController)
        {
            var surveillanceGrid = TryGetSurveillanceGrid();

            var newLocalView = localViewsController.CurrentLocalViewVm;

            surveillanceGrid.GridType = newLocalView.GridType;
            surveillanceGrid.BulkDisplacement(newLocalView);
            RaiseViewConfigChanged();
        }

        /// <summary>
        /// Keeps channels already shown, removes other shown cells from the view, trims the request
        /// to the free capacity and writes each remaining channel into a free place, in archive
        /// mode when the grid is in Archive mode. Example: capacity 4, shown A, B, C, request B, D,
        /// E, F, G. B stays, A and C are removed, the free count is 3, and G is dropped.
        /// </summary>
        private void PrepareChannelsAndSetInView(List<Guid> channels, ISurveillanceGrid surveillanceGrid)
        {
            var maxAmountChannels = GridTypesHelper.TypeCapacity(surveillanceGrid.GridType);

            var amountChannelsInEntity = maxAmountChannels;

            var viewersInfo = surveillanceGrid.GetViewersInfo();

            foreach (var gridViewerInfo in viewersInfo)
            {
                if (channels.Contains(gridViewerInfo.ChannelId))
                {
                    channels.Remove(gridViewerInfo.ChannelId);
                    amountChannelsInEntity--;
                    continue;
                }

                CurrentLocalViewVm.RemoveCellConfigByPosition(gridViewerInfo.PlaceIndex);
            }

            // Channels beyond the free capacity are dropped from the end of the list, so earlier
            // channels win.
            var amountRemoveChannels = channels.Count - amountChannelsInEntity;
            for (var i = 0; i < amountRemoveChannels; i++)
            {
                channels.Remove(channels.Last());
            }

            foreach (var channel in channels)
            {
                viewersInfo = surveillanceGrid.GetViewersInfo();
                for (var placeIndex = 0; placeIndex < maxAmountChannels; placeIndex++)
                {
                    if (viewersInfo.Find(info => info.PlaceIndex == placeIndex) != null)
                    {
                        continue;
                    }

                    var cellConfig = CurrentLocalViewVm.ModifyOrCreateCellConfig(placeIndex, channel);
                    cellConfig.Mode = CurrentGridMode == GridModes.Archive
                        ? GridCellMode.Archive
                        : GridCellMode.Realtime;
                    break;
                }
            }
        }

        /// <summary>
        /// Safe to call before Initialize; it yields null then. The archive and monitoring getters
        /// below need the provider.
        /// </summary>
        private ISurveillanceGridEx TryGetSurveillanceGrid()
        {
            return _gridsProvider?.TryGetSurveillanceGrid();
        }

        private IArchiveGrid TryGetArchiveGrid()
        {
            return _gridsProvider.TryGetArchiveGrid();
        }

        private IMonitoringGrid TryGetMonitoringGrid()
        {
            return _gridsProvider.TryGetMonitoringGrid();
        }

        /// <summary>
        /// True only when an alarm monitor is enabled on another monitor than this client's and
        /// local config limits alerts to the alarm monitor.
        /// </summary>
        private bool ShouldShowAlarmNotification()
        {
            var localConfig = _guardController.ClientConfigsProvider.LocalConfig;
            var monitorConfig = _guardController.ClientConfigsProvider.MonitorConfigProvider;
            var isClientMonitorShouldShowAlarmNotification = monitorConfig.IsAlarmMonitorEnabled &&
                                             monitorConfig.AlarmMonitorNumber != monitorConfig.ClientCreatedOnMonitor;
            return isClientMonitorShouldShowAlarmNotification && localConfig.ShowAlertsOnlyOnAlarmMonitor;
        }

        /// <summary>
        /// Asks the provider for a grid using the previous mode, initializes it, rebinds the
        /// guardian and announces the grid. The server gets an expert-mode event for an ArchiveGrid
        /// and a multipicture event otherwise, unless the mode is remote. GridModeChanged is raised
        /// with size handlers off, then ViewConfigChanged.
        /// </summary>
        private void SetupGrid(GridModes oldGridMode)
        {
            var grid = _gridsProvider.CreateGrid(oldGridMode);
            _isModifiedSessionMonitorInfoSet = false;
            InitChannelsGrid(grid, CurrentGridMode);
            var monitoringGrid = _gridsProvider.TryGetMonitoringGrid();
            var alarmGrid = _gridsProvider.TryGetAlarmGrid();
            _guardian?.SetGrids(monitoringGrid, alarmGrid);
            GridPlaced?.Invoke(grid);

            if (IsCurrentGridModeNotRemote())
            {
                SystemEventBase rawEvent;
                if (!(grid is ArchiveGrid))
                {
                    rawEvent = new EnterMultipictureModeEvent();
                }
                else
                {
                    rawEvent = new EnterExpertModeEvent();
                }
                CoreEventController.GenerateCoreEventOnServer(CoreEvent.CreateSystemEvent(rawEvent, Support.InitiatorProvider.GetInitiator()));
            }

            var surveillanceGrid = TryGetSurveillanceGrid();
            if (surveillanceGrid != null)
            {
                surveillanceGrid.SizeChangeHandlersDisabled = true;
                GridModeChanged?.Invoke();
                surveillanceGrid.SizeChangeHandlersDisabled = false;
            }

            RaiseViewConfigChanged();
        }

        /// <summary>
        /// Chooses the first mode from the monitor config: overview grid gives ViewSwitcher,
        /// otherwise an alarm grid gives Alarm, otherwise Surveillance. In overview mode
        /// missed-alarm notifications are turned off and an unnamed 1x1 view is added and shown.
        /// </summary>
        private void InitGrid(MissedAlarmController missedAlarmController)
        {
            var isOverviewModeEnabled = _monitorConfigProvider.UseOverviewGrid;
            var initialIsAlarmModeEnabled = _monitorConfigProvider.UseAlarmGrid;
            var initialGridMode = isOverviewModeEnabled ? GridModes.ViewSwitcher : 
                                    initialIsAlarmModeEnabled ? GridModes.Alarm :
                                        GridModes.Surveillance;
            CurrentGridMode = initialGridMode;
            SetupGrid(initialGridMode);
            
            if (isOverviewModeEnabled)
            {
                missedAlarmController.IsMissedAlarmNotificationEnabled = false;
                var overviewLocalViewVm = new LocalViewVm(Guid.NewGuid(), string.Empty, GridTypes.G_1X1, ViewType.Client);
                CurrentViewsController.AddCreatedViewUnderPinned(overviewLocalViewVm);
                SetLocalView(overviewLocalViewVm, CurrentViewsController);
            }
            
        }

        /// <summary>
        /// Each step acts only if the grid implements its interface and may overwrite
        /// CurrentGridMode, so the last matching step decides the mode. A remote grid ends the
        /// chain early.
        /// </summary>
        private void InitChannelsGrid(IChannelsGrid grid, GridModes gridMode)
        {
            TryInitSurveillanceGrid(grid);
            TryInitMonitoringGrid(grid, gridMode);
            TryInitArchiveFragmentsModeGrid(grid);
            if (TryInitRemoteClientGrid(grid, gridMode))
            {
                return;
            }
            TryInitArchiveGrid(grid);
            TryInitAlarmGrid(grid);
            TryInitLocalViewsGrid(grid);
        }

        private void TryInitAlarmGrid(IChannelsGrid grid)
        {
            if (grid is IAlarmGrid)
            {
                CurrentGridMode = GridModes.Alarm;
            }
        }

        private void TryInitLocalViewsGrid(IChannelsGrid grid)
        {
            var localViewsGrid = grid as ILocalViewsGrid;
            if (localViewsGrid == null)
            {
                return;
            }

            CurrentGridMode = GridModes.LocalViews;
            localViewsGrid.BulkDisplacement(CurrentLocalViewVm);
        }

        /// <summary>
        /// A monitoring grid keeps ViewSwitcher if requested and is Surveillance otherwise.
        /// </summary>
        private void TryInitMonitoringGrid(IChannelsGrid grid, GridModes gridMode)
        {
            var monitoringGrid = grid as IMonitoringGrid;
            if (monitoringGrid == null)
            {
                return;
            }

            CurrentGridMode = (gridMode == GridModes.ViewSwitcher) ? GridModes.ViewSwitcher : GridModes.Surveillance;
            monitoringGrid.BulkDisplacement(CurrentLocalViewVm);
        }

        /// <summary>
        /// With a remembered camera, the view becomes a single 1x1 archive cell for it; without
        /// one, only the mode is set.
        /// </summary>
        private void TryInitArchiveFragmentsModeGrid(IChannelsGrid grid)
        {
            var gridEx = grid as IArchiveFragmentsModeGrid;
            if (gridEx == null)
            {
                return;
            }
            CurrentGridMode = GridModes.ArchiveFragments;
            if (LastSelectedCameraId == Guid.Empty)
            {
                return;
            }
            var cellConfig = CurrentLocalViewVm.ModifyOrCreateCellConfig(0, LastSelectedCameraId);
            cellConfig.Mode = GridCellMode.Archive;
            gridEx.GridType = GridTypes.G_1X1;
            CurrentLocalViewVm.GridType = GridTypes.G_1X1;
            gridEx.BulkDisplacement(CurrentLocalViewVm);
            gridEx.PutViewer(0, cellConfig);
        }

        /// <summary>
        /// The archive start time comes from the selected surveillance viewer when it is not
        /// realtime and has a play time, else from the cross-camera search time. After
        /// displacement, frames are searched from that time and the timeline controller is set up.
        /// </summary>
        private void TryInitArchiveGrid(IChannelsGrid grid)
        {
            var archiveGrid = grid as IArchiveGrid;
            if (archiveGrid == null)
            {
                return;
            }

            CurrentGridMode = GridModes.Archive;
            DateTime? currTimeInViewer = null;
            var surveillanceGrid = TryGetSurveillanceGrid();
            if (surveillanceGrid != null && surveillanceGrid.SelectedPlaceIndex >= 0)
            {
                var selectedViewerInfo = surveillanceGrid.GetViewersInfo().Find(info => 
                    info.PlaceIndex == surveillanceGrid.SelectedPlaceIndex && 
                    info.Mode != GridCellMode.Realtime && info.ArchivePlayTime != null);
                if (selectedViewerInfo != null)
                {
                    currTimeInViewer = selectedViewerInfo.ArchivePlayTime.Value;
                }
            }

            if (!currTimeInViewer.HasValue && _crossCameraSearchTime.HasValue)
            {
                currTimeInViewer = _crossCameraSearchTime;
            }

            
            archiveGrid.BulkDisplacement(CurrentLocalViewVm, () =>
            {
                archiveGrid.FindFramesAndFragments(currTimeInViewer);
                archiveGrid.InitTimelineController(_commonConfigReader, _userAuthenticationService);
            });
            _crossCameraSearchTime = null;
        }

        /// <summary>
        /// Remote grids do not open full screen on double click, and the mode stays
        /// RemoteClientMain or becomes RemoteClientFull.
        /// </summary>
        private bool TryInitRemoteClientGrid(IChannelsGrid grid, GridModes gridMode)
        {
            var remoteGrid = grid as IRemoteClientGrid;
            if (remoteGrid == null)
            {
                return false;
            }

            remoteGrid.ViewerDoubleClicked -= TurnOnFullScreenMode;
            CurrentGridMode = (gridMode == GridModes.RemoteClientMain) ? GridModes.RemoteClientMain : GridModes.RemoteClientFull;
            remoteGrid.BulkDisplacement(CurrentLocalViewVm);
            return true;
        }

        /// <summary>
        /// Hooks grid events to this controller for displacement, double click full screen, drag
        /// and drop, viewer exchange, dropped camera sets and selection wrap.
        /// </summary>
        private void TryInitSurveillanceGrid(IChannelsGrid grid)
        {
            var surveillanceGridEx = grid as ISurveillanceGridEx;
            if (surveillanceGridEx == null)
            {
                return;
            }

            surveillanceGridEx.BulkDisplacementFinished += RaiseViewersDisplacementFinished;
            surveillanceGridEx.ViewerDoubleClicked += TurnOnFullScreenMode;
            surveillanceGridEx.DragAndDroppedToPlace += SurveillanceGridOnDragAndDroppedToPlace;
            surveillanceGridEx.ViewersExchanged += SurveillanceGridOnViewersExchanged;
            surveillanceGridEx.DragAndDroppedCameras += SetChannelsInOptimalView;
            surveillanceGridEx.ViewerSelectionIndexExceeded += SurveillanceGridOnViewerSelectionIndexExceeded;
        }

        /// <summary>
        /// The presenter closed on its own, so only the stored index is reset, not the grid layout.
        /// </summary>
        private void FullscreenPresenterOnClosed()
        {
            FullScreenPlaceIndex = -1;
            RaiseFullScreenModeChanged();
        }

        private void OnVideoViewerPresented(object sender, VideoViewerPresentedEventArgs e)
        {
            if (e.PresentedElement is ArchiveVideoViewer)
            {
                VideoViewerOpened?.Invoke();
            }
        }

        private void OnPresentedElementHidden()
        {
            VideoViewerClosed?.Invoke();
        }

        private void RaiseViewersDisplacementFinished()
        {
            ViewersDisplacementFinished?.Invoke();
        }

        /// <summary>
        /// Places the dropped channel and selects it. In archive mode playback stops before the
        /// viewer is placed, and frames are searched again afterwards; other modes place a realtime
        /// viewer.
        /// </summary>
        private void SurveillanceGridOnDragAndDroppedToPlace(int placeIndex, Guid channelId)
        {
            var surveillanceGrid = TryGetSurveillanceGrid();
            if (surveillanceGrid == null)
            {
                return;
            }

            var cellConfig = CurrentLocalViewVm.ModifyOrCreateCellConfig(placeIndex, channelId);

            if (CurrentGridMode != GridModes.Archive)
            {
                cellConfig.Mode = GridCellMode.Realtime;
                surveillanceGrid.PutViewer(placeIndex, cellConfig);
            }
            else
            {
                var archiveGrid = TryGetArchiveGrid();
                if (archiveGrid == null)
                {
                    return;
                }

                cellConfig.Mode = GridCellMode.Archive;
                archiveGrid.StopPlaying();
                surveillanceGrid.PutViewer(placeIndex, cellConfig);
                archiveGrid.FindFramesAndFragments();
            }

            surveillanceGrid.TrySelectViewer(placeIndex);
            RaiseViewConfigChanged();
        }

        /// <summary>
        /// Only the view's cells are swapped, as the grid has already exchanged its viewers.
        /// </summary>
        private void SurveillanceGridOnViewersExchanged(int firstViewerIndex, int secondViewerIndex)
        {
            if (TryGetSurveillanceGrid() == null)
            {
                return;
            }

            CurrentLocalViewVm.ExchangeCells(firstViewerIndex, secondViewerIndex);
            RaiseViewConfigChanged();
        }

        private void UpdateGridsContextMenu()
        {
            TryGetSurveillanceGrid()?.UpdateVideoViewersContextMenu();
        }

        private void RaiseIsSelectedViewerSwitchingEnabledChanged(bool value)
        {
            var surveillanceGridEx = TryGetSurveillanceGrid();
            if (surveillanceGridEx == null)
            {
                return;
            }

            surveillanceGridEx.IsSelectedViewerSwitchingEnabled = value;
        }

        private void RaiseFullScreenModeChanged()
        {
            FullScreenModeChanged?.Invoke();
        }

        private void RaiseInitialized()
        {
            ExternalDataInitialized?.Invoke();
        }

        /// <summary>
        /// Stores the new mode before raising GridModeChanging, so listeners already see it. On
        /// entry to Surveillance, a remembered view switcher is selected again.
        /// </summary>
        private void RaiseGridModeChanging(GridModes newGridMode)
        {
            var oldGridMode = CurrentGridMode;
            CurrentGridMode = newGridMode;
            var gridModeChangingEventArgs = new GridModeChangingEventArgs(oldGridMode, newGridMode);
            GridModeChanging?.Invoke(gridModeChangingEventArgs);
            if (CurrentGridMode != GridModes.Surveillance)
            {
                return;
            }

            if (LastViewsSwitcherId != Guid.Empty)
            {
                SetView(LastViewsSwitcherId);
            }
        }

        /// <summary>
        /// Created by ShowArchivePlayPanel and disposed by CollapseArchivePlayPanel.
        /// </summary>
        private ArchivePlayPanelController _archivePlayPanelController;
        private IArchivePlayPanel GetArchivePlayPanelOrDefault()
        {
            if (CurrentGridMode != GridModes.Archive)
            {
                return null;
            }

            return TryGetArchiveGrid() as IArchivePlayPanel;
        }

        /// <summary>
        /// Passes the notification to the archive grid when one exists; otherwise does nothing.
        /// </summary>
        public void RaiseOnSelectedChannelsChanged()
        {
            var archiveGrid = TryGetArchiveGrid();
            if (archiveGrid == null)
            {
                return;
            }
            archiveGrid.RaiseOnSelectedChannelsChanged();
        }
    }
}
