using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Gardalor.ClientServer;
using Gardalor.ClientServer.ClientLib;
using Gardalor.Config;
using Gardalor.Gis;
using Gardalor.Gis.Primitives.Serializable;
using Gardalor.GUI;
using Gardalor.GUI.GIS;
using Gardalor.GUI.Gis.Display;
using Gardalor.GUI.GIS.Display;
using Gardalor.GUI.GIS.MapProvider;
using Gardalor.GUI.GIS.OverlaysSelector.TreeView;
using Gardalor.GUI.Gis.ChannelsSelector;
using Gardalor.GUI.Gis.ContentPermissionsProvider;
using Gardalor.GUI.Gis.Controllers;
using Gardalor.GUI.Gis.OverlaysProvider;
using Gardalor.GUI.Gis.StateManager;
using Gardalor.Gis.States;
using Gardalor.RealTimeFrameProviding;
using Gardalor.GUI.Plans;
using Gardalor.GUI.GIS.UIServices;
using Gardalor.GUI.Gis.UIObjects;
using Gardalor.GUI.Gis.UIServices.Finder;
using Gardalor.Network;
using Gardalor.Util;
using Server;
using Xunit;

namespace Gardalor.Tests
{
    [Collection(ServerStandInTests.Collection)]
    public class GisTests
    {
        private static readonly Guid Entrance = new Guid("04456930-cb02-4b12-9e0f-7f15c7b89d8e");
        private static readonly Guid Parking = new Guid("4a9f0377-5231-4493-b9d1-10dc77e4dcd1");
        private static readonly Guid ServerRoom = new Guid("5db8890d-ad15-4578-a70d-07d12efb56eb");
        private static readonly Guid EntranceDoorSensor = new Guid("3e906185-af41-4db1-8253-608d4fab2e74");
        private static readonly WorldPoint EntranceArea = new WorldPoint(57.6236, 56.8851);

        private static Credentials Login(string user, string password)
        {
            return new Credentials("127.0.0.1", 8080, NetworkProtocol.Unencrypted, user, MD5Helper.MD5HashWithCheckEmpty(password),
                UserType.ServerUser, AuthenticationMode.LocalServer);
        }

        private static CommonConfig GetConfig(ServerStandIn server)
        {
            var credentials = Login("admin", "admin");
            return server.ClientLibServicesFabric
                .CreateSingleUserConfigProvider(new ServerUrls(credentials.GetServerUrls()), credentials.GetAuthInfo())
                .GetSingleUserConfig(ClientsConfigPriority.NetworkHighLocalLow);
        }

        private static GisPart ServedGisPart()
        {
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
            var gisPart = new GisPart(GetConfig(server).GisConfig.GisPlan);
            gisPart.ConvertToNewConfig();
            return gisPart;
        }

        private static DisplayResult Display(List<BaseObjectModel> displaying, List<BaseObjectModel> all, WorldPoint point, int zoom)
        {
            return new DisplayController().FindObjectsToDisplayAsync(displaying, all, point, zoom, CancellationToken.None).Result;
        }

        [Fact]
        public void ServedGisConfigPlacesCamerasSensorsAndRelays()
        {
            var gisPart = ServedGisPart();

            Assert.Equal(new[] { Entrance, Parking, ServerRoom }, gisPart.ObjectsModels.OfType<CameraObjectModel>().Select(c => c.ChannelId));
            Assert.Equal(new List<ObjectType> { ObjectType.Sensor, ObjectType.Relay }, gisPart.ObjectsModels.OfType<IoObjectModel>().Select(i => i.ObjectType).ToList());

            gisPart.ConvertToNewConfig();
            Assert.Equal(5, gisPart.ObjectsModels.Count);
        }

        [Fact]
        public void DeviceStatesReachTheMapObjectsAndRelaysAreSwitchedOnTheDevice()
        {
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
            var gisPart = new GisPart(GetConfig(server).GisConfig.GisPlan);
            gisPart.ConvertToNewConfig();
            var cameras = gisPart.ObjectsModels.OfType<CameraObjectModel>().ToList();
            var relay = gisPart.ObjectsModels.OfType<IoObjectModel>().Single(io => io.ObjectType == ObjectType.Relay);

            // As the map view model joins them: the events manager's device events go to the state manager.
            var eventsManager = new EventsManager(server.RtChannelsProvider, null);
            var stateManager = new ObjectsStateManager(gisPart);
            eventsManager.IncomingDeviceEvent += (s, e) => stateManager.ChangeDeviceState(e.ChannelId, e.DeviceState);
            cameras.ForEach(eventsManager.Subscribe);

            server.RealTimeCameraChannelListener.RaiseDeviceEvent(Entrance, new DeviceNoDataConnectionEvent());
            eventsManager.Send(relay.ChannelId, IoStatus.IoHigh, relay.IoNumber);

            Assert.False(cameras.Single(c => c.ChannelId == Entrance).DeviceState.IsConnected);
            Assert.True(cameras.Single(c => c.ChannelId == Parking).DeviceState.IsConnected);
            Assert.Equal(1, server.RealTimeCameraChannelListener.GetOutputLevel(relay.ChannelId, relay.IoNumber));
        }

        [Fact]
        public void NearObjectsAreClusteredUntilTheClosestZoom()
        {
            var all = ServedGisPart().ObjectsModels;

            var far = Display(new List<BaseObjectModel>(), all, EntranceArea, 15);
            var group = far.ObjectsToCreate.OfType<GroupObjectModel>().Single();
            Assert.Equal(2, far.ObjectsToCreate.Count);
            Assert.Equal(4, group.GetObjectGuidList().Count);
            Assert.False(group.CanDelete);
            Assert.Equal(ServerRoom, far.ObjectsToCreate.OfType<CameraObjectModel>().Single().ChannelId);
            Assert.InRange(group.GetWorldPoint().Latitude, 57.6235, 57.6237);

            var again = Display(far.ObjectsToCreate.ToList(), all, EntranceArea, 15);
            Assert.Empty(again.ObjectsToCreate);
            Assert.Empty(again.ObjectsToDelete);

            var close = Display(far.ObjectsToCreate.ToList(), all, EntranceArea, 18);
            Assert.Equal(4, close.ObjectsToCreate.Count);
            Assert.DoesNotContain(close.ObjectsToCreate, o => o is GroupObjectModel);
            Assert.Equal(2, close.ObjectsToDelete.Count);
        }

        [Fact]
        public void ObjectsAwayFromTheViewAreNotShown()
        {
            var all = ServedGisPart().ObjectsModels;

            var result = Display(new List<BaseObjectModel>(), all, new WorldPoint(0, 0), 15);

            Assert.Empty(result.ObjectsToCreate);
        }

        [Fact]
        public void FinderFindsCamerasByChannelAndIosById()
        {
            var finder = new ObjectsFinder(ServedGisPart());

            var camera = finder.Find(Parking);
            Assert.True(camera.IsFounded);
            Assert.Equal(Parking, ((CameraObjectModel)camera.BaseObjectModel).ChannelId);
            Assert.Equal("Entrance door", ((IoObjectModel)finder.Find(EntranceDoorSensor).BaseObjectModel).IoName);
            Assert.False(finder.Find(Guid.NewGuid()).IsFounded);
            Assert.Equal(2, finder.FindAllIos().Count);
        }

        [Fact]
        public void SelectorKeepsOneSelectedObject()
        {
            var models = ServedGisPart().ObjectsModels;
            var selector = new SelectorController();
            BaseObjectModel changed = null;
            selector.SelectionChanged += (s, e) => changed = e;

            selector.ChangeSelected(models[0]);
            selector.ChangeSelected(models[1]);

            Assert.False(models[0].IsSelected);
            Assert.True(models[1].IsSelected);
            Assert.Same(models[1], changed);
            Assert.True(selector.HasSelectedModel);

            selector.ClearSelection();
            Assert.False(models[1].IsSelected);
        }

        [Fact]
        public void MapProviderChoiceIsSavedToTheGisConfig()
        {
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
            var gisConfig = GetConfig(server).GisConfig;
            var controller = new GisMapProviderController(gisConfig);
            var changes = new List<GisMapProvider>();
            controller.GisMapProviderChanged += (s, p) => changes.Add(p);

            var selector = new MapProviderSelectorVm(controller);
            Assert.Equal(GisMapProvider.OpenStreetMap, selector.SelectedGisMapProvider);
            Assert.Equal(new List<GisMapProvider> { GisMapProvider.Google, GisMapProvider.Yandex }, selector.GisMapProviders);

            selector.SelectedGisMapProvider = GisMapProvider.Yandex;

            Assert.Equal(GisMapProvider.Yandex, gisConfig.GisMapProvider);
            Assert.Equal(GisMapProvider.Yandex, changes.Last());
        }

        [Fact]
        public void GisControllerListsTheCamerasOnTheMapAndAsksToShowOne()
        {
            var authentication = new UserAuthenticationService();
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, authentication);
            Credentials credentials = Login("admin", "admin");
            server.ConfigController.SetCommonConfig(GetConfig(server));
            server.UserAuthenticationController.SaveUserPreferencesSettings(credentials);
            var files = new ClientConfigFilesProvider(new ClientConfigRootPathProvider(Path.GetTempPath()));
            var gisController = new GisController(new ClientConfigsProvider(server.ConfigController, new VideoRenderParams(), files, authentication));
            Guid requested = Guid.Empty;
            gisController.OpenCameraOnGisRequested += id => requested = id;

            gisController.OpenCameraOnGis(Parking);

            Assert.Equal(new[] { Entrance, Parking, ServerRoom }, gisController.GetGisChannelIds());
            Assert.Equal(Parking, requested);
        }

        [Fact]
        public void OverlaysTreeSelectsAddsAndRemovesOverlays()
        {
            var building = new GisOverlay { Name = "Building" };
            var floor = new GisOverlay { Name = "Ground floor" };
            building.Overlays.Add(floor);
            var tree = new TreeSelectorViewModel(new[] { building }, new ConfigurationPermissions());
            var selections = 0;
            GisOverlay toAdd = null;
            tree.SelectedOverlayIdChanged += (s, e) => selections++;
            tree.NeedAddOverlay += (s, o) => toAdd = o;

            tree.Find(floor.Id).IsSelected = true;
            Assert.Equal(floor.Id, tree.SelectedOverlayId);
            tree.Find(building.Id).IsSelected = true;
            Assert.False(tree.Find(floor.Id).IsSelected);
            Assert.Equal(2, selections);

            tree.Find(floor.Id).AddOverlayCommand.Execute(null);
            Assert.Same(floor, toAdd);

            var yard = new GisOverlay { Name = "Yard" };
            tree.AddOverlay(yard, building.Id);
            Assert.Equal(new[] { "Ground floor", "Yard" }, tree.Find(building.Id).ChildrenOverlays.Select(o => o.Name));

            tree.Remove(floor.Id);
            Assert.Null(tree.Find(floor.Id));
            Assert.True(tree.IsConfigurationActionsEnabled);
        }

        [Fact]
        public void PlansSelectorOpensThePlanOfACamera()
        {
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
            var plans = GetConfig(server).Plans;
            var yard = new SecPlan { Id = Guid.NewGuid(), Name = "Yard" };
            yard.Cameras.Add(new PlansCamera { channel_id = Guid.NewGuid() });
            plans.Add(yard);
            var selector = new PlansSelectorVm(plans);
            var changes = new List<Guid>();
            selector.SelectedPlanChanged += (s, e) => changes.Add(e.SelectedPlanId);

            Assert.Equal("Ground floor", selector.SelectedPlan.Name);

            selector.SelectPlanWithCamera(yard.Cameras[0].channel_id);
            selector.SelectPlanWithCamera(Guid.NewGuid());
            selector.SelectPlanWithCamera(Parking);

            Assert.Equal(new List<Guid> { yard.Id, plans[0].Id }, changes);
        }

        [Fact]
        public void TheMapKeepsTheObjectsOfTheUsersChannelsAndItsTreeFocusesTheMapOnTheChosenCamera()
        {
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
            CommonConfig config = GetConfig(server);
            // A user whose configuration lacks the server room's channel.
            config.ChannelsConfig.RootSecObject.channels.RemoveAll(c => c.Id == ServerRoom);

            // As the GIS button joins them.
            var overlaysProvider = new GisOverlaysProvider(config.GisConfig.GisPlan.GetAllSecObjectsFromGisPlan(new ObjectIdPlanIdProvider(config.ChannelsConfig)));
            var overlaysController = new OverlaysController(overlaysProvider);
            var focused = new List<Guid>();
            overlaysController.NeedFocusObject += (s, id) => focused.Add(id);
            var ios = new ObjectsFinder(overlaysProvider.GisPlanModel).FindAllIos();
            var tree = new Tree();
            var channels = new ChannelsViewModel(overlaysController, new ConfigurationPermissions(), config.ChannelsConfig.RootSecObject, tree, ios,
                overlaysProvider.GisPlanModel.ObjectsModels.OfType<IOverlay>().Select(c => ((CameraObject)c.SecObject()).ChannelId).ToList());
            var editedIos = new List<Guid>();
            channels.NeedEditIoOnChannel += (s, id) => editedIos.Add(id);

            Assert.Equal(new[] { Entrance, Parking }, overlaysProvider.GisPlanModel.ObjectsModels.OfType<CameraObjectModel>().Select(c => c.ChannelId));
            var channelNodes = channels.TopVisibleNode.Children.OfType<ChannelTreeViewModel>().ToList();
            Assert.Equal(new[] { "Entrance", "Parking" }, channelNodes.Select(n => n.Header));
            Assert.Equal(new[] { "Entrance door", "Entrance lock" }, channelNodes[0].Children.Select(n => n.Header));

            channels.GoToCamera(Parking);
            channelNodes[0].Children[0].IsSelected = true;
            channels.EditIoCommand.Execute(channelNodes[0].Children[0]);

            Assert.True(channelNodes[1].IsSelected);
            Assert.Equal(new[] { Parking, EntranceDoorSensor }, focused);
            Assert.Equal(new[] { EntranceDoorSensor }, editedIos);
            // The whole-map layer centres on the four objects left.
            Assert.Equal("57.623588; 56.885175", overlaysProvider.GetCurrentOverlayModel().ContentModel.WorldPosition.ToString());
        }

        [Fact]
        public void ReopenedMapShowsTheRelayStatesTheClientSwitched()
        {
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
            var gisPart = new GisPart(GetConfig(server).GisConfig.GisPlan);
            gisPart.ConvertToNewConfig();
            var relay = gisPart.ObjectsModels.OfType<IoObjectModel>().Single(io => io.ObjectType == ObjectType.Relay);
            var eventsManager = new EventsManager(server.RtChannelsProvider, null);
            var stateManager = new ObjectsStateManager(gisPart);
            eventsManager.IncomingIoEvent += (s, e) => stateManager.ChangeDeviceState(e.ChannelId, e.IoState);
            eventsManager.Send(relay.ChannelId, IoStatus.IoHigh, relay.IoNumber);
            Assert.Equal(IoStatus.IoHigh, relay.DeviceState.ValueStatus);

            relay.DeviceState = new DeviceState { IsConnected = true };
            eventsManager.UpdateOutputStates();
            Assert.NotEqual(IoStatus.IoHigh, relay.DeviceState.ValueStatus);

            eventsManager.Subscribe(relay);
            eventsManager.UpdateOutputStates();
            Assert.Equal(IoStatus.IoHigh, relay.DeviceState.ValueStatus);
        }

        private sealed class Tree : GUISDK.IExtendedTree
        {
            public GUISDK.TreeViewModel TopVisibleNode { get; set; }

            public void ExpandAllTree(bool isExpanded)
            {
            }

            public void AfterInitializeTree()
            {
            }
        }

        private sealed class ConfigurationPermissions : IContentPermissionsProvider
        {
            public bool IsConfigurationActionsEnabled => true;

            public bool IsClientActionsEnabled => true;
        }
    }
}
