/*
 * Acts as the view model behind the GIS map. It subscribes in its constructor to the map adapter,
 * the UI events proxy, the selector and channels-selector controllers, the overlays provider and
 * controller, the events manager and the guardian, and sends each event on to the objects
 * controller, an ObjectsStateManager, the channels tree, a modal sensor/relay dialog or a
 * full-screen video viewer. Device, I/O and alarm events update marker state through the
 * ObjectsStateManager, which is built from the overlays' plan model. Drops and dialogs build new
 * object models, attach their channel and brand name, subscribe them for events, and place them on
 * the map, asking the user before they replace a similar existing object. Dispose removes every
 * subscription the constructor made and disposes four collaborators.
 */
namespace Gardalor.GUI.Gis.MainView
{
    #region

    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;

    using Gardalor.Config;
    using Gardalor.Gis;
    using Gardalor.Gis.Primitives.Models.Objects;
    using Gardalor.Gis.States;
    using Gardalor.GUI.Gis.ChannelsSelector;
    using Gardalor.GUI.Gis.ContentPermissionsProvider;
    using Gardalor.GUI.Gis.Controllers;
    using Gardalor.GUI.Gis.Events;
    using Gardalor.GUI.Gis.GMapAdapter;
    using Gardalor.GUI.Gis.OverlaysProvider;
    using Gardalor.GUI.Gis.SensorAndRelay;
    using Gardalor.GUI.Gis.StateManager;
    using Gardalor.GUI.Gis.UIObjects;
    using Gardalor.GUI.Gis.UIServices;
    using Gardalor.GUI.Gis.UIServices.Factory;
    using Gardalor.GUI.Gis.UIServices.Interfaces;
    using Gardalor.GUI.GIS.UIServices;
    using Gardalor.GUI.LocalViews;
    using Gardalor.IpDevices.Registration;
    using Gardalor.RealTimeFrameProviding;

    using static Localization.Strings.GUI.GIS.MainView;

    using GUISDK.Controls;

    #endregion

    /// <summary>
    /// Holds no map data of its own apart from the mouse flag and the state manager it builds. All
    /// other work is delegated to the injected controllers, and events are the only way in after
    /// construction.
    /// </summary>
    public sealed class GisViewModel : IDisposable
    {
        #region Fields

        private readonly IGMapAdapter _gmapAdapter;
        private readonly FullScreenController _fullScreenController;
        private readonly IViewerBuilder _viewerBuilder;

        private readonly SelectorController _selectorController;

        private readonly IChannelsSelectorController _channelsSelectorController;

        private readonly ObjectsController _objectsController;
        private readonly ChannelsConfig _channelsConfig;
        private readonly IGuardian _guardian;
        /// <summary>
        /// Created here from the plan model rather than injected, so its lifetime follows this
        /// instance. The incoming-state handlers write to it, and OnNeedAcceptAlarm reads from it.
        /// </summary>
        private readonly ObjectsStateManager _objectsStateManager;

        private readonly EventsManager _eventsManager;
        private readonly IChannelsInViewController _channelsInViewController;
        private readonly UiEventsProxy _uiEventsProxy;
        private readonly IOverlaysController _overlaysController;

        /// <summary>
        /// True between the map's MouseDown and MouseUp events. While it is set, OnPositionChanged
        /// skips redrawing so that a drag-pan does not rebuild the visible objects on every move.
        /// </summary>
        private bool _isMouseDown;
        #endregion

        #region Constructors and Destructors

        public GisViewModel(
            IGMapAdapter gmapAdapter,
            IOverlaysProvider overlaysProvider,
            IOverlaysController overlaysController,

            FullScreenController fullScreenController,
            IViewerBuilder viewerBuilder,
            IContentPermissionsProvider contentPermissionsProvider,
            SelectorController selectorController,
            IChannelsSelectorController channelsSelectorController,
            ObjectsController objectsController,
            ChannelsConfig channelsConfig,
            UiEventsProxy uiEventsProxy,
            IGuardian guardian,
            EventsManager eventsManager,
            IChannelsInViewController channelsInViewController)
        {
            // Each guard below rejects null before any field is assigned or any event is hooked,
            // so a failed construction leaves nothing subscribed.
            if (gmapAdapter == null)
            {
                throw new ArgumentNullException(nameof(gmapAdapter));
            }

            if (overlaysProvider == null)
            {
                throw new ArgumentNullException(nameof(overlaysProvider));
            }

            if (overlaysController == null)
            {
                throw new ArgumentNullException(nameof(overlaysController));
            }

            if (viewerBuilder == null)
            {
                throw new ArgumentNullException(nameof(viewerBuilder));
            }

            if (contentPermissionsProvider == null)
            {
                throw new ArgumentNullException(nameof(contentPermissionsProvider));
            }

            if (selectorController == null)
            {
                throw new ArgumentNullException(nameof(selectorController));
            }

            if (channelsSelectorController == null)
            {
                throw new ArgumentNullException(nameof(channelsSelectorController));
            }

            if (objectsController == null)
            {
                throw new ArgumentNullException(nameof(objectsController));
            }

            if (channelsConfig == null)
            {
                throw new ArgumentNullException(nameof(channelsConfig));
            }

            if (uiEventsProxy == null)
            {
                throw new ArgumentNullException(nameof(uiEventsProxy));
            }

            if (guardian == null)
            {
                throw new ArgumentNullException(nameof(guardian));
            }

            // OverlaysProvider is assigned here, before the ObjectsStateManager below reads its
            // GisPlanModel.
            this._gmapAdapter = gmapAdapter;
            this.OverlaysProvider = overlaysProvider;
            this._fullScreenController = fullScreenController;
            this._viewerBuilder = viewerBuilder;
            this._selectorController = selectorController;
            this._channelsSelectorController = channelsSelectorController;
            this._objectsController = objectsController;
            this._channelsConfig = channelsConfig;
            this._guardian = guardian;

            this._channelsSelectorController.NeedCreateIoOnChannel += this.OnNeedCreateIoOnChannel;
            this._channelsSelectorController.NeedEditIoOnChannel += this.OnNeedEditIoOnChannel;

            // The state manager is bound to this plan model once. If the provider later swaps its
            // GisPlanModel, this manager keeps the one it was given here.
            this._objectsStateManager = new ObjectsStateManager(
                overlaysProvider.GisPlanModel);
            this._eventsManager = eventsManager;
            this._channelsInViewController = channelsInViewController;

            this._eventsManager.IncomingAcceptedAlarmEvent += this.OnIncomingAcceptedAlarmEvent;
            this._eventsManager.IncomingDeviceEvent += this.OnIncomingDeviceEvent;
            this._eventsManager.IncomingIoEvent += this.OnIncomingIoEvent;

            this._uiEventsProxy = uiEventsProxy;
            // The UI events proxy carries requests raised from map markers: video, selection, I/O
            // create/edit, double-click, alarm accept, state toggle, delete and relocate.
            uiEventsProxy.ShowVideo += this.OnShowVideo;
            uiEventsProxy.ShowArchiveVideo += this.OnShowArchiveVideo;
            uiEventsProxy.SelectionChanged += this.OnSelectionChanged;
            uiEventsProxy.NeedEditIo += this.OnNeedEditIo;
            uiEventsProxy.NeedCreateIo += this.CreateIo;
            uiEventsProxy.DoubleClicked += this.OnDoubleClicked;
            uiEventsProxy.MoveTargetAngleLineTo += this.OnMoveTargetAngleLineTo;

            uiEventsProxy.NeedAcceptAlarm += this.OnNeedAcceptAlarm;
            uiEventsProxy.NeedChangeState += this.OnNeedChangeState;
            uiEventsProxy.NeedDeleteObject += this.OnNeedDeleteObject;
            uiEventsProxy.NeedRelocate += this.OnNeedRelocate;

            this._uiEventsProxy.OpenSelectedCamerasInGrid += this.OpenCamerasInGrid;

            this._selectorController.SelectionChanged += this.SelectorOnSelectionChanged;
            this._selectorController.SelectionCleared += this.OnSelectionCleared;

            guardian.IncomingAlarmEvent += this.OnIncomingAlarmEvent;
            // A double-click on the map surface itself, rather than on a grouping marker, clears
            // the current selection.
            this.MouseDoubleClickCommand = new RelayCommand(this.OnMouseDoubleClickCommand);

            // The value is copied once from the permissions provider. Later permission changes are
            // not reflected unless something sets this property again.
            this.IsConfigurationActionsEnabled = contentPermissionsProvider.IsConfigurationActionsEnabled;
            this.TargetAngleLineViewModel = new TargetAngleLineViewModel();

            this.OverlaysProvider.OverlaySelectedChanged += this.OnOverlaySelectedChanged;

            this._gmapAdapter.CameraDroped += this.OnCameraDroped;
            this._gmapAdapter.IoDroped += this.OnIoDroped;
            this._gmapAdapter.PositionChanged += this.OnPositionChanged;
            this._gmapAdapter.ZoomChanged += this.OnZoomChanged;
            this._gmapAdapter.MouseUp += this.OnMouseUp;
            this._gmapAdapter.MouseDown += this.OnMouseDown;

            this._overlaysController = overlaysController;
            overlaysController.OverlayStateChanged += this.OnOverlayStateChanged;
            overlaysController.NeedFocusObject += this.OnNeedFocusObject;

            // Applies the adapter's default zoom and centre only for a fresh plan: exactly one
            // overlay and no object models. With two overlays, or with any object present, the map
            // keeps whatever position it already has.
            if (this.OverlaysProvider.Overlays.Count == 1 &&
                !this.OverlaysProvider.GisPlanModel.ObjectsModels.Any())
            {
                gmapAdapter.SetDefaultZoom();
                gmapAdapter.SetDefaultPosition();
            }

            // Runs last, after every handler above is attached, so any event the creation raises
            // on these sources already finds this instance listening.
            objectsController.CreateAllAvaiableObjects();
        }

        #endregion

        #region Public Properties

        public IOverlaysProvider OverlaysProvider { get; }

        public bool IsConfigurationActionsEnabled { get; set; }

        public ICommand MouseDoubleClickCommand { get; set; }

        public TargetAngleLineViewModel TargetAngleLineViewModel { get; set; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Mirrors the constructor one-for-one. Handlers are detached first, so these sources stop
        /// calling into this instance before the objects controller, map adapter, events manager
        /// and full-screen controller are disposed.
        /// </summary>
        public void Dispose()
        {
            this._channelsSelectorController.NeedCreateIoOnChannel -= this.OnNeedCreateIoOnChannel;
            this._channelsSelectorController.NeedEditIoOnChannel -= this.OnNeedEditIoOnChannel;

            this._eventsManager.IncomingAcceptedAlarmEvent -= this.OnIncomingAcceptedAlarmEvent;
            this._eventsManager.IncomingDeviceEvent -= this.OnIncomingDeviceEvent;
            this._eventsManager.IncomingIoEvent -= this.OnIncomingIoEvent;

            this._uiEventsProxy.ShowVideo -= this.OnShowVideo;
            this._uiEventsProxy.ShowArchiveVideo -= this.OnShowArchiveVideo;
            this._uiEventsProxy.SelectionChanged -= this.OnSelectionChanged;
            this._uiEventsProxy.NeedEditIo -= this.OnNeedEditIo;
            this._uiEventsProxy.NeedCreateIo -= this.CreateIo;
            this._uiEventsProxy.DoubleClicked -= this.OnDoubleClicked;
            this._uiEventsProxy.MoveTargetAngleLineTo -= this.OnMoveTargetAngleLineTo;
            this._uiEventsProxy.NeedAcceptAlarm -= this.OnNeedAcceptAlarm;
            this._uiEventsProxy.NeedChangeState -= this.OnNeedChangeState;
            this._uiEventsProxy.NeedDeleteObject -= this.OnNeedDeleteObject;
            this._uiEventsProxy.NeedRelocate -= this.OnNeedRelocate;

            this._uiEventsProxy.OpenSelectedCamerasInGrid -= this.OpenCamerasInGrid;

            this._selectorController.SelectionChanged -= this.SelectorOnSelectionChanged;
            this._selectorController.SelectionCleared -= this.OnSelectionCleared;

            this._guardian.IncomingAlarmEvent -= this.OnIncomingAlarmEvent;

            this.OverlaysProvider.OverlaySelectedChanged -= this.OnOverlaySelectedChanged;
            this._gmapAdapter.CameraDroped -= this.OnCameraDroped;
            this._gmapAdapter.IoDroped -= this.OnIoDroped;
            this._gmapAdapter.PositionChanged -= this.OnPositionChanged;
            this._gmapAdapter.ZoomChanged -= this.OnZoomChanged;
            this._gmapAdapter.MouseUp -= this.OnMouseUp;
            this._gmapAdapter.MouseDown -= this.OnMouseDown;
            this._overlaysController.OverlayStateChanged -= this.OnOverlayStateChanged;
            this._overlaysController.NeedFocusObject -= this.OnNeedFocusObject;

            this._objectsController.Dispose();
            this._gmapAdapter.Dispose();
            this._eventsManager.Dispose();
            this._fullScreenController.Dispose();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds a live viewer for the camera's channel and shows it full screen. If the builder
        /// returns null, nothing is presented and no error is raised.
        /// </summary>
        private void ShowFullScreenRtVideoViewer(CameraObjectModel cameraObjectModel)
        {
            var videoViewer =
                this._viewerBuilder.BuildRealTime(cameraObjectModel.SecChannel);

            if (videoViewer == null)
            {
                return;
            }

            // In WPF, NaN for Width and Height means automatic sizing, so the viewer fills
            // whatever space the full-screen host gives it instead of keeping a fixed size.
            videoViewer.Width = double.NaN;
            videoViewer.Height = double.NaN;
            videoViewer.GoToChannel(cameraObjectModel.ChannelId);

            this._fullScreenController.Present(videoViewer, true, false, true);
        }

        /// <summary>
        /// Gathers channel IDs from the markers currently on the map, not from the selection, and
        /// hands them to the channels-in-view controller. The bool argument does not influence the
        /// result.
        /// </summary>
        private void OpenCamerasInGrid(object sender, bool openInOptimizedGrid)
        {
            // Cast throws if any marker is not a GmapMarkerModel. Only markers whose model is a
            // Camera or a GroupingObject pass the filter.
            var objects = this._gmapAdapter.GMapControl.Markers.Cast<GmapMarkerModel>()
                                     .Where(
                                         marker =>
                                         marker.BaseObjectModel.ObjectType == ObjectType.Camera
                                         || marker.BaseObjectModel.ObjectType == ObjectType.GroupingObject)
                                     .Select(marker => marker.BaseObjectModel);

            var cameraIds = new System.Collections.Generic.List<Guid>();
            // A camera marker adds its own ChannelId, and a grouping marker adds the ChannelIds of
            // every CameraObjectModel it holds. IDs are appended in marker order with no
            // de-duplication, so a camera that is both on the map and in a group appears twice.
            foreach (var obj in objects)
            {
                var cameraObjectModel = obj as CameraObjectModel;
                if (cameraObjectModel != null)
                {
                    cameraIds.Add(cameraObjectModel.ChannelId);
                }

                var grouping = obj as GroupingObjectModel;
                if (grouping != null)
                {
                    var camerasIdsInGroup = grouping.Cameras.OfType<CameraObjectModel>()
                                                         .Select(camera => camera.ChannelId);
                    cameraIds.AddRange(camerasIdsInGroup);
                }
            }

            // With no cameras found, for example a map holding only sensors, the grid is left
            // unchanged rather than being set to an empty view.
            if (!cameraIds.Any())
            {
                return;
            }

            this._channelsInViewController.SetChannelsInOptimalView(cameraIds);
        }

        /// <summary>
        /// The archive counterpart of the live viewer. It opens the channel at the given time with
        /// selected elements shown, and returns quietly if the builder yields null.
        /// </summary>
        private void ShowFullScreenArchiveVideoViewer(SecChannel secChannel, DateTime archiveDateTime)
        {
            var archiveViewer =
                this._viewerBuilder.BuildArchive(secChannel);
            if (archiveViewer == null)
            {
                return;
            }

            archiveViewer.Width = double.NaN;
            archiveViewer.Height = double.NaN;
            archiveViewer.GoToChannel(secChannel.Id, archiveDateTime);
            archiveViewer.ShowSelectedElements(true);

            this._fullScreenController.Present(archiveViewer, true, false, true);
        }

        #endregion

        /// <summary>
        /// I/O and device events both go through ChangeDeviceState, keyed by channel ID. They
        /// differ only in which state object they pass.
        /// </summary>
        private void OnIncomingIoEvent(object sender, IoStateEvent ioStateEvent)
        {
            this._objectsStateManager.ChangeDeviceState(ioStateEvent.ChannelId, ioStateEvent.IoState);
        }

        private void OnIncomingDeviceEvent(object sender, DeviceStateEvent deviceStateEvent)
        {
            this._objectsStateManager.ChangeDeviceState(deviceStateEvent.ChannelId, deviceStateEvent.DeviceState);
        }

        /// <summary>
        /// Covers alarms already accepted, as opposed to the new alarms handled in
        /// OnIncomingAlarmEvent.
        /// </summary>
        private void OnIncomingAcceptedAlarmEvent(object sender, AlarmStateEvent alarmStateEvent)
        {
            this._objectsStateManager.ChangeAlarmState(alarmStateEvent.ChannelId, alarmStateEvent.AlarmState);
        }

        /// <summary>
        /// Turns a guardian alarm into a new, unaccepted alarm state on the channel's marker.
        /// </summary>
        private void OnIncomingAlarmEvent(object sender, AlarmInfo alarmInfo)
        {
            // Alarms whose raw event is an OtherChannelAlarmEvent are dropped here and never reach
            // the map.
            if (alarmInfo.CoreEvent.RawEvent is OtherChannelAlarmEvent)
            {
                return;
            }

            // An alarm with a null or empty AlarmType is ignored, because the name is what the
            // marker displays.
            var eventName = alarmInfo.AlarmType;
            if (string.IsNullOrEmpty(eventName))
            {
                return;
            }

            // MarkerIconResourceId is the GUID of the raw event's runtime type, so every alarm of
            // the same event class shares one icon ID whatever its channel.
            AlarmStateModel alarmState = new AlarmStateModel(alarmInfo.ChannelId)
                                                            {
                                                                AlarmName = eventName,
                                                                IsAlarmAccepted = false,
                                                                AlarmTimeStamp =
                                                                    alarmInfo.AlarmCreationTime,
                                                                MarkerIconResourceId =
                                                                    alarmInfo.CoreEvent.RawEvent
                                                                             .GetType()
                                                                             .GUID
                                                            };

            // The AlarmInfo goes along with the state. OnNeedAcceptAlarm later fetches an
            // AlarmInfo by channel ID through TakeAlarmInfo to pass to the guardian.
            this._objectsStateManager.ChangeNewAlarmState(alarmInfo.ChannelId, alarmInfo, alarmState);
        }

        /// <summary>
        /// Raised from the channels tree with a camera channel ID. If that camera has no map
        /// object, the new sensor is placed at the map's current world position. Otherwise it is
        /// placed next to the camera.
        /// </summary>
        private void OnNeedCreateIoOnChannel(object sender, Guid cameraChannelId)
        {
            var cameraObjectModel = this._objectsController.FindObject(cameraChannelId);
            if (cameraObjectModel == null)
            {
            var worldPosition = this._gmapAdapter.WorldPosition;
                this.CreateIo(sender, worldPosition, cameraChannelId);

                return;
            }

            // The cast assumes the object found for a camera channel ID is a CameraObjectModel.
            // Any other type makes the cast throw.
            this.CreateIo(sender, (CameraObjectModel)cameraObjectModel);
        }

        /// <summary>
        /// Does nothing when the I/O has no map object. Otherwise it opens the same edit dialog as
        /// a marker-driven edit.
        /// </summary>
        private void OnNeedEditIoOnChannel(object sender, Guid ioId)
        {
            var ioObjectModel = this._objectsController.FindObject(ioId);
            if (ioObjectModel == null)
            {
                return;
            }

            this.OnNeedEditIo(sender, (IoObjectModel)ioObjectModel);
        }

        /// <summary>
        /// Offsets the position by 0.0001 on each axis, lowering Latitude and raising Longtitude,
        /// so the new marker does not land exactly on the camera. For example, a camera at 55.7500,
        /// 37.6200 gives a sensor at 55.7499, 37.6201.
        /// </summary>
        private void CreateIo(object sender, CameraObjectModel cameraObjectModel)
        {
            var position = cameraObjectModel.WorldPosition;
            position.Latitude -= 0.0001;
            position.Longtitude += 0.0001;

            this.CreateIo(sender, position, cameraObjectModel.ChannelId);
        }

        /// <summary>
        /// Opens a modal dialog preset to a new sensor with number 1. On confirmation it builds an
        /// I/O bound to cameraId at worldPosition and places it, replacing a similar object only if
        /// the user agrees.
        /// </summary>
        private void CreateIo(
            object sender,
            WorldPoint worldPosition,
            Guid cameraId)
        {
            var sensorAndRelayView = new SensorAndRelayView();

            var sensorAndRelayViewModel = new SensorAndRelayViewModel(global::Localization.Strings.Configurator.SensorOrRelayToCameraBinder.NewSensor, 1, IoType.Sensor);

            sensorAndRelayView.DataContext = sensorAndRelayViewModel;

            // The handler runs when the dialog reports a result. It closes the window first, so a
            // cancel (false) simply ends with the window gone and nothing created.
            sensorAndRelayViewModel.DialogClosed += (s, dialogResult) =>
                {
                    sensorAndRelayView.Close();

                    if (!dialogResult)
                    {
                        return;
                    }

                    var ioName = sensorAndRelayViewModel.IoName;
                    // The dialog's indexes are zero-based: number index 0 becomes IoNumber 1. The
                    // type index is cast straight to IoType, so the dialog's type order must match
                    // the enum's values.
                    var ioNumber = sensorAndRelayViewModel.SelectedIoNumberIndex + 1;
                    var ioType = (IoType)sensorAndRelayViewModel.SelectedTypeIndex;

                    var newIo = new IoObject
                                {
                                    ChannelId = cameraId,
                                    IoNumber = ioNumber,
                                    IoType = ioType,
                                    Name = ioName,
                                    WorldPosition = worldPosition
    };


                    // The model gets its channel from ChannelsConfig and its brand name from the
                    // device-type registry. If the channel's DevTypeId is not registered,
                    // DevTypeBrandName is simply left unset.
                    var ioObjectModel = ModelFactory.CreateIoObjectModel(newIo);
                    ioObjectModel.SecChannel = this._channelsConfig.GetChannel(ioObjectModel.ChannelId);

                    DevType_RegInfo info;

                    if (PluginRegistryContainer.Container.DevTypes.TryGetValue(
                        ioObjectModel.SecChannel.DevTypeId,
                        out info))
                    {
                        var brandName = info.DevTypeBrandName;
                        ioObjectModel.DevTypeBrandName = brandName;
                    }

                    // The model is subscribed for events before the duplicate check, so this
                    // happens on every path, including when the user later declines the
                    // replacement.
                    this._eventsManager.Subscribe(ioObjectModel);

                    var ioChannelTreeItem = ioObjectModel.CreateIoChannelTreeItem();

                    // TakeSimilarObject looks for an object already matching this I/O. Only when
                    // none exists is the new sensor also added to the channels tree through
                    // TryAddIoToChannel.
                    var oldIo = this._objectsController.TakeSimilarObject(ioObjectModel);

                    if (oldIo == null)
                    {

                        this._objectsController.CreateAndPlaceOnMap(ioObjectModel);
                        this._channelsSelectorController.TryAddIoToChannel(ioChannelTreeItem);

                        return;
                    }

                    // Если есть упоминание на устройство, выводим сообщение и спрашиваем, можно ли удалить устройство с карты.
                    if (!McMessageBox.ConfirmDlg(null, SensorExistsWarning))
                    {
                        return;
                    }

                    // On confirmation the old object is removed before the new one is placed, so
                    // the two are never on the map together.
                    this._objectsController.DeleteObject(oldIo);
                    this._objectsController.CreateAndPlaceOnMap(ioObjectModel);
                };

            sensorAndRelayView.ShowDialog();
        }

        /// <summary>
        /// Moves the model's marker on the map to the position stored in the model itself.
        /// </summary>
        private void OnNeedRelocate(object sender, BaseObjectModel baseObjectModel)
        {
            this._gmapAdapter.FindAndRelocateByWorldPosition(
                baseObjectModel,
                baseObjectModel.WorldPosition);
        }

        /// <summary>
        /// Asks before deleting. After deletion, sensors and relays are also removed from the
        /// channels tree by their Id, while cameras and other types only leave the map.
        /// </summary>
        private void OnNeedDeleteObject(object sender, BaseObjectModel baseObjectModel)
        {
            // Если есть упоминание на устройство, выводим сообщение и спрашиваем, можно ли удалить устройство с карты.
            if (!McMessageBox.ConfirmDlg(null, RemoveObjectConfirmation))
            {
                return;
            }

            this._objectsController.DeleteObject(baseObjectModel);

            if (baseObjectModel.ObjectType != ObjectType.Sensor
                && baseObjectModel.ObjectType != ObjectType.Relay)
            {
                return;
            }

            this._channelsSelectorController.RemoveIo(baseObjectModel.Id);
        }

        /// <summary>
        /// Toggles an output: IoHigh becomes IoLow, and any other status becomes IoHigh. The
        /// command goes out through the events manager, and no local state is changed here.
        /// </summary>
        private void OnNeedChangeState(object sender, IoObjectModel ioObjectModel)
        {
            var ioInvertedState = ioObjectModel.DeviceState.ValueStatus == IoStatus.IoHigh
                                  ? IoStatus.IoLow
                                  : IoStatus.IoHigh;

            this._eventsManager.Send(
                ioObjectModel.ChannelId,
                ioInvertedState,
                ioObjectModel.IoNumber);
        }

        /// <summary>
        /// Accepts an alarm only if the state manager still returns an AlarmInfo for the channel. A
        /// null result, for example when no new alarm is held for it, does nothing.
        /// </summary>
        private void OnNeedAcceptAlarm(object sender, AlarmStateModel alarmState)
        {
            var alarmInfo = this._objectsStateManager.TakeAlarmInfo(alarmState.ChannelId);
            if (alarmInfo == null)
            {
                return;
            }

            this._guardian.AcceptAlarm(alarmInfo);
        }

        /// <summary>
        /// Hands the new parameters to the bound TargetAngleLineViewModel. Drawing the line is left
        /// to that view model and its view.
        /// </summary>
        private void OnMoveTargetAngleLineTo(
            object sender,
            TargetAngleLineParameters targetAngleLineParameters)
        {
            this.TargetAngleLineViewModel.TargetAngleLineParameters = targetAngleLineParameters;
        }

        /// <summary>
        /// Zooms in one level and centres on the grouping's position. For example, zoom 12 becomes
        /// 13, centred on the group's Latitude and Longtitude.
        /// </summary>
        private void OnDoubleClicked(object sender, GroupingObjectModel groupingObjectModel)
        {
            this._gmapAdapter.Zoom += 1.0;

            var latitude = groupingObjectModel.WorldPosition.Latitude;
            var longitude = groupingObjectModel.WorldPosition.Longtitude;
            this._gmapAdapter.SetWorldPosition(latitude, longitude);
        }

        /// <summary>
        /// Opens the dialog pre-filled with the model's current name, number and type. On
        /// confirmation it writes the values back into the same model instance and refreshes its
        /// channels-tree item. The map object and its event subscription are left as they are.
        /// </summary>
        private void OnNeedEditIo(object sender, IoObjectModel ioObjectModel)
        {
            var sensorAndRelayView = new SensorAndRelayView();

            var sensorAndRelayViewModel = new SensorAndRelayViewModel(
                ioObjectModel.IoName,
                ioObjectModel.IoNumber,
                ioObjectModel.IoType);

            sensorAndRelayView.DataContext = sensorAndRelayViewModel;

            sensorAndRelayViewModel.DialogClosed += (s, dialogResult) =>
                {
                    sensorAndRelayView.Close();

                    if (!dialogResult)
                    {
                        return;
                    }

                    ioObjectModel.IoName = sensorAndRelayViewModel.IoName;
                    // Converts the zero-based index back to a one-based IoNumber, matching
                    // CreateIo.
                    ioObjectModel.IoNumber = sensorAndRelayViewModel.SelectedIoNumberIndex + 1;
                    ioObjectModel.IoType = (IoType)sensorAndRelayViewModel.SelectedTypeIndex;

                    var ioChannelTreeItem = ioObjectModel.CreateIoChannelTreeItem();

                    this._channelsSelectorController.EditIo(ioChannelTreeItem);
                };

            sensorAndRelayView.ShowDialog();
        }

        /// <summary>
        /// Selection flows in one direction: a marker click reaches the selector controller here,
        /// and its SelectionChanged event then reaches SelectorOnSelectionChanged, which selects
        /// the tree element.
        /// </summary>
        private void OnSelectionChanged(object sender, BaseObjectModel selectableModel)
        {
            this._selectorController.ChangeSelected(selectableModel);
        }

        private void OnShowVideo(object sender, CameraObjectModel cameraObjectModel)
        {
            this.ShowFullScreenRtVideoViewer(cameraObjectModel);
        }

        /// <summary>
        /// Opens the archive at the alarm's timestamp, so the video starts where the alarm was
        /// raised.
        /// </summary>
        private void OnShowArchiveVideo(object sender, ShowArchiveVideoEventArgs showArchiveVideoEventArgs)
        {
            var camera = showArchiveVideoEventArgs.CameraObjectModel;
            var secChannel = camera.SecChannel;

            var archiveDateTime = showArchiveVideoEventArgs.AlarmState.AlarmTimeStamp;
            this.ShowFullScreenArchiveVideoViewer(secChannel, archiveDateTime);
        }

        /// <summary>
        /// Keeps the channels tree in step when the map selection is cleared, for example after
        /// OnMouseDoubleClickCommand.
        /// </summary>
        private void OnSelectionCleared(object sender, EventArgs eventArgs)
        {
            this._channelsSelectorController.ClearSelection();
        }

        #region Event Handling
        private void SelectorOnSelectionChanged(object sender, BaseObjectModel selectableModel)
        {
            this._channelsSelectorController.SelectElement(selectableModel);
        }

        /// <summary>
        /// Marker screen positions depend on zoom, so they are recomputed before the visible
        /// objects are redisplayed.
        /// </summary>
        private void OnZoomChanged(object sender, double targetZoom)
        {
            this._gmapAdapter.ForceUpdateMarkersModelPosition();
                this._objectsController.DoDisplayObjects();
        }

        /// <summary>
        /// Redisplays only when no mouse button is held. During a drag, OnMouseUp performs the
        /// single redisplay instead.
        /// </summary>
        private void OnPositionChanged(object sender, WorldPoint worldPoint)
        {
            if (!this._isMouseDown)
            {
                this._objectsController.DoDisplayObjects();
            }
        }

        /// <summary>
        /// Clears the drag flag and redisplays once, covering any position changes skipped while
        /// the button was down.
        /// </summary>
        private void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            this._isMouseDown = false;
            this._objectsController.DoDisplayObjects();
        }

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            this._isMouseDown = true;
        }

        private void OnMouseDoubleClickCommand(object obj)
        {
            this._selectorController.ClearSelection();
        }
        #endregion

        /// <summary>
        /// The Guid argument is not used. The current overlay model is read from the provider
        /// instead, and when it is null the map view is left unchanged.
        /// </summary>
        private void OnOverlaySelectedChanged(object sender, Guid guid)
        {
            var gisOverlayModel = this.OverlaysProvider.GetCurrentOverlayModel();
            if (gisOverlayModel == null)
            {
                return;
            }

            // Restores the overlay's stored zoom, then its world position, taken from the
            // overlay's content model.
            this._gmapAdapter.Zoom = gisOverlayModel.ContentModel.ScaleZoom;

            this._gmapAdapter.WorldPosition = gisOverlayModel.ContentModel.WorldPosition;
        }

        private void OnNeedFocusObject(object sender, Guid id)
        {
            this._objectsController.FocusOnObject(id);
        }

        /// <summary>
        /// Applies the zoom and position of the overlay passed in the event, in the same order as
        /// OnOverlaySelectedChanged.
        /// </summary>
        private void OnOverlayStateChanged(object sender, GisOverlayModel gisOverlayModel)
        {
                        this._gmapAdapter.Zoom = gisOverlayModel.ContentModel.ScaleZoom;

            this._gmapAdapter.WorldPosition = gisOverlayModel.ContentModel.WorldPosition;
        }

        /// <summary>
        /// Builds an I/O from a drag-and-drop, keeping the dropped Id and converting the local drop
        /// point to a world position. It then follows the CreateIo path without adding anything to
        /// the channels tree.
        /// </summary>
        private void OnIoDroped(object sender, IoDropedEventArgs ioDropedEventArgs)
        {
            IoObject newIo = new IoObject()
                {
                    ChannelId = ioDropedEventArgs.ChannelId,
                Id = ioDropedEventArgs.Id,
                IoNumber = ioDropedEventArgs.IoNumber,
                IoType = ioDropedEventArgs.IoType,
                Name = ioDropedEventArgs.Name,
                WorldPosition = this._gmapAdapter.CalculateWorldPosition(ioDropedEventArgs.LocalPosition)
                };

            var ioObjectModel = ModelFactory.CreateIoObjectModel(newIo);
            ioObjectModel.SecChannel = this._channelsConfig.GetChannel(ioObjectModel.ChannelId);

            DevType_RegInfo info;

            if (PluginRegistryContainer.Container.DevTypes.TryGetValue(
                ioObjectModel.SecChannel.DevTypeId,
                out info))
            {
                var brandName = info.DevTypeBrandName;
                ioObjectModel.DevTypeBrandName = brandName;
            }

            this._eventsManager.Subscribe(ioObjectModel);

            // When a similar object already exists, the user is asked. A refusal leaves the old
            // object on the map and drops the new one.
            var oldIo = this._objectsController.TakeSimilarObject(ioObjectModel);

            if (oldIo == null)
            {
                this._objectsController.CreateAndPlaceOnMap(ioObjectModel);

                return;
            }

            // Если есть упоминание на устройство, выводим сообщение и спрашиваем, можно ли удалить устройство с карты.
            if (!McMessageBox.ConfirmDlg(null, SensorExistsWarning))
            {
                return;
            }

            this._objectsController.DeleteObject(oldIo);
            this._objectsController.CreateAndPlaceOnMap(ioObjectModel);
        }

        /// <summary>
        /// Places a dropped camera at the converted drop point. A camera already on the map is
        /// replaced only when the user answers Yes; closing the box or answering No keeps the
        /// existing one.
        /// </summary>
        private void OnCameraDroped(object sender, CameraDropedEventArgs cameraDropedEventArgs)
        {
            var newCamera = new CameraObject()
                {
                    ChannelId = cameraDropedEventArgs.ChannelId,
                WorldPosition = this._gmapAdapter.CalculateWorldPosition(cameraDropedEventArgs.LocalPosition)
                };

            var cameraObjectModel = ModelFactory.CreateCameraObjectModel(newCamera);
            cameraObjectModel.SecChannel = this._channelsConfig.GetChannel(cameraObjectModel.ChannelId);

            DevType_RegInfo info;

            if (PluginRegistryContainer.Container.DevTypes.TryGetValue(
                cameraObjectModel.SecChannel.DevTypeId,
                out info))
            {
                var brandName = info.DevTypeBrandName;
                cameraObjectModel.DevTypeBrandName = brandName;
            }

            // The model is subscribed before the duplicate check, so this happens even when the
            // user later declines the replacement.
            this._eventsManager.Subscribe(cameraObjectModel);

            var oldCamera = this._objectsController.TakeSimilarObject(cameraObjectModel);

            if (oldCamera == null)
            {
                this._objectsController.CreateAndPlaceOnMap(cameraObjectModel);

                return;
            }

            // This confirmation uses a Yes/No question box with its own title instead of
            // ConfirmDlg. Any result other than Yes counts as a refusal.
            if (McMessageBox.Show(
                null,
                CameraExistsWarning,
                global::Localization.Strings.Configurator.PlansImageEditor.MsgAttention,
                McMessageBoxButton.YesNo,
                MessageBoxType.Question) != MessageBoxResult.Yes)
            {
                return;
            }

            // The old camera is deleted first, then the new model is created and placed, so only
            // one marker for the channel remains.
            this._objectsController.DeleteObject(oldCamera);
            this._objectsController.CreateAndPlaceOnMap(cameraObjectModel);
        }
    }
}
