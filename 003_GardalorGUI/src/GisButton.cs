/*
 * A tool panel button that builds the GIS map view on the first content request and reuses it
 * afterwards. The first build creates the viewer, the map adapter, the overlays taken from the GIS
 * plan, the channel tree view model, the events manager, and the view models bound to each part of
 * the viewer. The channel tree is limited to cameras and IO objects placed on the plan. Setting
 * ChannelId before content is requested moves the map to that camera, both on the first build and
 * on reuse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
using Gardalor.Gis;
using Gardalor.GUI.Gis;
using Localization;
using Gardalor.RealTimeFrameProviding;
using Gardalor.GUI.Security.DigitalSignature;
using Gardalor.Archiving;

namespace Gardalor.GUI
{
    class GisButton : ToolPanelButton
    {
        private IToolPanelExternalData _externalData;
        /// <summary>
        /// Set on the first content build and used again later for camera navigation on reuse.
        /// </summary>
        private ChannelsViewModel _channelsViewModel;
        private readonly IGuardian _guardian;
        private readonly IGridConfigsProvider _gridConfigsProvider;
        private readonly IArchiveFramesReceiverFabric _archiveFramesReceiverFabric;
        private readonly IChannelsConfigReader _channelsConfigReader;
        private readonly IMultiServerConfigReader _multiServerConfigReader;
        private readonly IRtChannelsProvider _rtChannelsProvider;
        private readonly ICommonConfigReader _commonConfigReader;
        private readonly IDigitalSignatureService _digitalSignatureService;
        private readonly ITimeZoneSettingsProvider _timeZoneSettingsProvider;
        /// <summary>
        /// Created on the first content build and null before that, hence the null-conditional call
        /// on reuse.
        /// </summary>
        private EventsManager _eventsManager;
        private readonly IArchiveIntervalsProvider _archiveIntervalsProvider;

        public GisButton(IToolPanelExternalData externalData, IGuardian guardian, 
            IGridConfigsProvider gridConfigsProvider,
            IArchiveFramesReceiverFabric archiveFramesReceiverFabric, 
            IChannelsConfigReader channelsConfigReader, 
            IMultiServerConfigReader multiServerConfigReader, 
            IRtChannelsProvider rtChannelsProvider, 
            ICommonConfigReader commonConfigReader, IDigitalSignatureService digitalSignatureService,
            ITimeZoneSettingsProvider timeZoneSettingsProvider, IArchiveIntervalsProvider archiveIntervalsProvider) 
            : base(Title, "Gis")
        {
            // A null guardian fails construction at once; it is later passed on to GisViewModel.
            if (guardian == null) throw new ArgumentNullException(nameof(guardian));

            _externalData = externalData;
            _guardian = guardian;
            _gridConfigsProvider = gridConfigsProvider;
            _archiveFramesReceiverFabric = archiveFramesReceiverFabric;
            _channelsConfigReader = channelsConfigReader;
            _multiServerConfigReader = multiServerConfigReader;
            _rtChannelsProvider = rtChannelsProvider;
            _commonConfigReader = commonConfigReader;
            _digitalSignatureService = digitalSignatureService;
            _timeZoneSettingsProvider = timeZoneSettingsProvider;
            _archiveIntervalsProvider = archiveIntervalsProvider;
            // Guid.Empty means there is no camera to go to.
            ChannelId = Guid.Empty;
        }

        /// <summary>
        /// Static because it is used in the base constructor call, where instance members are not
        /// yet available.
        /// </summary>
        private static string Title => Strings.GUI.GIS.GisFeatureHeader;
        public Guid ChannelId { get; set; }

        public override void Dispose()
        {
            // Releases the external data reference before the base cleanup runs.
            _externalData = null;
            base.Dispose();
        }

        protected override IUndockableContent TryGetContentInternal()
        {
            // Its return value is not used; only ContentInstance is checked afterwards.
            base.TryGetContentInternal();

            // An existing view is reused: it only moves to the requested camera and refreshes the
            // output states.
            if (ContentInstance != null)
            {
                if (ChannelId != Guid.Empty)
                {
                    _channelsViewModel.GoToCamera(ChannelId);
                }

                _eventsManager?.UpdateOutputStates();
                return ContentInstance;
            }

            var viewer = new GisViewer();

            var channelsView = viewer.ChannelsView;
            var overlaysSelectorView = viewer.OverlaysSelector;

            var provider = new ClientContentPermissionsProvider();

            var gmapAdapter = new GmapAdapter(viewer.GisView, provider);

            var mapsViewController = new OpenStreetMapViewController(gmapAdapter);
            mapsViewController.SetGlobalOverlay(GlobalOverlays.OpenStreetMap);

            var objectIdPlanIdProvider = new ObjectIdPlanIdProvider(_externalData.ChannelsConfig);
            // Overlays come from the security objects on the GIS plan, resolved through an
            // object-to-plan id provider built from the channel config.
            var overlaysProvider = new GisOverlaysProvider(_externalData.GisConfig.GisPlan.GetAllSecObjectsFromGisPlan(objectIdPlanIdProvider));
            var overlayController = new OverlaysController(overlaysProvider);

            var clientViewerBuilder = new ClientViewerBuilder(_gridConfigsProvider, _archiveFramesReceiverFabric,
                _channelsConfigReader,_multiServerConfigReader, _digitalSignatureService, _timeZoneSettingsProvider,
                _archiveIntervalsProvider);

            var tree = _externalData.ChannelsConfig.RootSecObject;
            var selectorController = new SelectorController();
            var finder = new ObjectsFinder(overlaysProvider.GisPlanModel);
            // Limits the channel tree to channels that have an overlay on the plan.
            var allowedChannelsInTree = GetAllowedChannelsForTree(overlaysProvider.GisPlanModel);
            _channelsViewModel = new ChannelsViewModel
                (overlayController, provider, tree, channelsView.ChannelsTree, finder.FindAllIos(), allowedChannelsInTree);
            var eventProxy = new UiEventsProxy();

            var objectsFactory = new ObjectsFactoryFlyweight(gmapAdapter, provider, eventProxy);

            // Shared by the objects controller and the GIS view model, and kept in a field for
            // refreshes on reuse.
            _eventsManager = new EventsManager(_rtChannelsProvider, _commonConfigReader);

            var objectListController = new ObjectsController(gmapAdapter, overlaysProvider.GisPlanModel, selectorController, finder, objectsFactory, _eventsManager);
            var fullScreenController = new FullScreenController(viewer.GisView.FullScreenContainer, true);

            var viewModel = new GisViewModel(gmapAdapter, overlaysProvider, overlayController,
                fullScreenController, clientViewerBuilder, provider, selectorController, _channelsViewModel,
                objectListController, _externalData.ChannelsConfig, eventProxy, _guardian, _eventsManager, _externalData);

            var mapProviderController = new GisMapProviderController(_externalData.GisConfig);
            var toolPanelViewModel = new ToolPanelViewModel(gmapAdapter, overlaysProvider, overlayController,
                provider, selectorController, eventProxy, objectListController, mapProviderController);

            // Each part of the viewer gets its own view model as data context; GisViewer.Dispose
            // clears these contexts later.
            viewer.ToolPanel.DataContext = toolPanelViewModel;

            var overlaysSelectorViewModel = new OverlaysSelectorViewModel(overlaysProvider, overlayController,
                gmapAdapter, provider, viewer.OverlaysSelector.OverlaysSelector);

            viewer.DataContext = viewModel;
            channelsView.DataContext = _channelsViewModel;
            overlaysSelectorView.DataContext = overlaysSelectorViewModel;

            // Unlike the reuse path, a first build with a camera also calls DoDisplayObjects after
            // navigating.
            if (ChannelId != Guid.Empty)
            {
                _channelsViewModel.GoToCamera(ChannelId);
                objectListController.DoDisplayObjects();
            }

            _eventsManager.UpdateOutputStates();
            return new UndockableContent(Title, true, true, viewer);
        }

        /// <summary>
        /// Collects the channel ids of camera and single-IO overlays into a set, which removes
        /// duplicates. Example: cameras A and B with IOs B and C give {A, B, C}.
        /// </summary>
        private ICollection<Guid> GetAllowedChannelsForTree(IPlanObjects objectsProvider)
        {
            // Every IOverlay's sec object must be a CameraObject; otherwise Cast throws
            // InvalidCastException.
            List<Guid> cameras = objectsProvider.ObjectsModels
                .OfType<IOverlay>()
                .Select(c => c.SecObject())
                .Cast<CameraObject>()
                .Select(c => c.ChannelId)
                .ToList();


            // The same rule applies here to ISingleIoOverlay and IoObject.
            List<Guid> ios = objectsProvider.ObjectsModels
                .OfType<ISingleIoOverlay>()
                .Select(c => c.SecObject())
                .Cast<IoObject>()
                .Select(c => c.ChannelId)
                .ToList();

            HashSet<Guid> allowedIds = new HashSet<Guid>();
            allowedIds.UnionWith(cameras);
            allowedIds.UnionWith(ios);

            return allowedIds;
        }
    }
}
