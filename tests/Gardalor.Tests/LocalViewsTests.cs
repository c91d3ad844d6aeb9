using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Threading;
using Gardalor.ClientServer.RemoteClientControl;
using Gardalor.Config;
using Gardalor.GUI;
using Gardalor.GUI.LocalViews;
using Xunit;

namespace Gardalor.Tests
{
    [Collection(ServerStandInTests.Collection)]
    public class LocalViewsTests
    {
        private static LocalViewVm View(string name, GridTypes gridType = GridTypes.Grid4X2)
        {
            return new LocalViewVm(Guid.NewGuid(), name, gridType, ViewType.Client);
        }

        [Fact]
        public void CreatedViewsGoUnderThePinnedOnes()
        {
            var pinned = View("pinned");
            var other = View("other");
            var controller = new LocalViewsController(new BaseViewVm[] { pinned, other }, new[] { pinned.Id }, other.Id);
            var changes = 0;
            controller.CurrentLocalViewChanged += () => changes++;

            var created = View("created");
            controller.AddCreatedViewUnderPinned(created);

            Assert.Equal(new[] { "pinned", "created", "other" }, controller.LocalViewVms.Select(v => v.Name).ToArray());
            Assert.Same(other, controller.CurrentLocalViewVm);
            controller.CurrentLocalViewVm = created;
            Assert.Equal(1, changes);
        }

        private static LocalViewsProvider NewProvider(string path)
        {
            var session = (Session)FormatterServices.GetUninitializedObject(typeof(Session));
            return new LocalViewsProvider(null, path, session, null, new MonitorConfigProvider(new LocalConfig()));
        }

        private static string NewViewsFile()
        {
            // The session's grid cells need WPF types, so the views file is there from the start.
            var path = Path.Combine(Path.GetTempPath(), "views-" + Guid.NewGuid() + ".dat");
            using (var stream = new MemoryStream())
            {
                BinarySerializer.Serialize(stream, new ViewsSession());
                File.WriteAllBytes(path, stream.ToArray());
            }
            return path;
        }

        private static LocalViewsProvider FreshWorkplaceViews(string user)
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var files = new ClientConfigFilesProvider(new ClientConfigRootPathProvider(folder));
            var authentication = new UserAuthenticationService();
            Support.AuthBase.Initialize(authentication);
            try
            {
                var provider = GuardControllerTests.Start(files, out var server, user, null, authentication);
                // A new session's grids have no cells (its constructor needs WPF types).
                var session = (Session)FormatterServices.GetUninitializedObject(typeof(Session));
                session.GridConfig = new GridConfig();
                var viewsFile = files.GetViewsFilePath(provider.CommonConfig.Id, authentication.CurrentUser.Id, provider.MonitorConfigProvider.ClientCreatedOnMonitor);
                var views = new LocalViewsProvider(server.ConfigController, viewsFile, session, null, provider.MonitorConfigProvider);
                views.GetLocalViewsController();
                return views;
            }
            finally
            {
                Support.AuthBase.Initialize(new UserAuthenticationService());
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void AFreshWorkplacesViewsControllerHasACurrentView()
        {
            // The operator's group may see none of the server's views.
            var provider = FreshWorkplaceViews("operator");
            var views = provider.GetLocalViewsController();

            Assert.Same(views.LocalViewVms.Single(), views.CurrentLocalViewVm);
            Assert.Equal(ViewType.Client, views.CurrentLocalViewVm.ViewType);
            // The first exit waits for the session save as every later one does.
            Assert.True(provider.ViewsExist);
        }

        [Fact]
        public void TheSamplesSwitcherHasTheViewsItNames()
        {
            var views = FreshWorkplaceViews("admin").GetLocalViewsController();

            var tour = views.AutoSwitchableViewVms.Single();
            Assert.Equal("Tour", tour.Name);
            Assert.Equal(new[] { "Entrance and parking", "Server room" }, tour.LocalViewVms.Select(v => v.Name).ToArray());
            Assert.All(tour.LocalViewVms, v => Assert.Equal(ViewType.Server, v.ViewType));
            Assert.Equal(2, tour.LocalViewVms[0].ViewCellConfigs.Count);
            Assert.Same(tour.LocalViewVms[0], views.CurrentLocalViewVm);
        }

        [Fact]
        public void ViewsAreSavedAndReadBack()
        {
            var path = NewViewsFile();
            try
            {
                var provider = NewProvider(path);
                var controller = provider.GetLocalViewsController();
                Assert.Same(controller, provider.GetLocalViewsController());

                var first = View("first", GridTypes.Grid4X4);
                var second = View("second");
                first.AlarmPlaces.Add(3);
                controller.AddCreatedViewUnderPinned(second);
                controller.AddCreatedViewUnderPinned(first);
                first.IsPinned = true;
                controller.CurrentLocalViewVm = second;
                provider.SaveViewsOnDisk();

                var entrance = Guid.NewGuid();
                second.ModifyOrCreateCellConfig(0, entrance);
                var copy = provider.GetCopyLocalViewsController();
                Assert.NotSame(controller, copy);
                Assert.Equal(3, copy.LocalViewVms.Count);
                // The archive and fragments modes edit the copy's cells; the live views keep theirs.
                copy.CurrentLocalViewVm.ModifyOrCreateCellConfig(0, Guid.NewGuid()).Mode = GridCellMode.Archive;
                provider.SaveViewsOnDisk();

                var readBack = NewProvider(path).GetLocalViewsController();

                Assert.Equal(new[] { "first", "second", "My view 1" }, readBack.LocalViewVms.Select(v => v.Name).ToArray());
                Assert.Equal(GridTypes.Grid4X4, readBack.LocalViewVms[0].GridType);
                Assert.True(readBack.LocalViewVms[0].IsPinned);
                Assert.Equal(new[] { 3 }, readBack.LocalViewVms[0].AlarmPlaces);
                Assert.Equal(second.Id, readBack.CurrentLocalViewVm.Id);
                var cell = readBack.CurrentLocalViewVm.ViewCellConfigs.Single().CellConfig;
                Assert.Equal(entrance, cell.ChannelGuid);
                Assert.Equal(GridCellMode.Realtime, cell.Mode);
            }
            finally
            {
                File.Delete(path);
            }
        }

        private class ChannelsInGrid : IChannelsInGridController
        {
#pragma warning disable 67
            public event Action<Guid> ChannelFocused;
            public event Action ChannelsConfigChanged;
#pragma warning restore 67
            public void SelectChannels(List<Guid> channels) { }
            public void FocuseChannel(Guid channel) { }
            public void PutChannel(Guid channel) { }
            public void RemoveChannel(Guid channel) { }
            public void RaiseOnSelectedChannelsChanged() { }
            public List<Guid> GetAllowedChannels() => new List<Guid>();
            public List<Guid> GetSelectedChannels() => new List<Guid>();
        }

        private class Tree : GUISDK.IExtendedTree
        {
            public GUISDK.TreeViewModel TopVisibleNode { get; set; }
            public void ExpandAllTree(bool isExpanded) { }
            public void AfterInitializeTree() { }
        }

        [Fact]
        public void CamerasCheckedInTheEditorTreeFillTheFreeCellsOfTheView()
        {
            var first = new SecChannel { Id = Guid.NewGuid(), Name = "first" };
            var second = new SecChannel { Id = Guid.NewGuid(), Name = "second" };
            var root = new SecObject { Id = Guid.NewGuid(), Name = "root" };
            root.channels.Add(first);
            root.channels.Add(second);
            var builder = new CheckableChannelTreeBuilder();
            builder.BuildChannelsTree(new Tree(), root, new List<Guid> { first.Id, second.Id }, false);
            var interactor = new Interactor();
            var editor = new ViewsEditorMainControlVm(new ChannelsInGrid(), builder, interactor);

            var view = new LocalViewVm(Guid.NewGuid(), "view", GridTypes.Grid1X4, ViewType.Client);
            view.ModifyOrCreateCellConfig(0, first.Id);
            editor.CurrentViewVm = view;
            Assert.Equal(new[] { first.Id }, builder.GetCheckedChannelsGuids());

            builder.TopVisibleNode.GetNodeById(second.Id).IsChecked = true;
            Assert.Equal(new[] { 0, 1 }, view.ViewCellConfigs.Select(c => c.CellPositionInGrid).ToArray());
            Assert.Equal(second.Id, view.ViewCellConfigs[1].CellConfig.ChannelGuid);

            builder.TopVisibleNode.GetNodeById(first.Id).IsChecked = false;
            Assert.Equal(new[] { second.Id }, view.ViewCellConfigs.Select(c => c.CellConfig.ChannelGuid).ToArray());
            Assert.Equal(0, view.GetFirstFreeCellPositionOrDefault());
            Assert.All(interactor.SetViews, id => Assert.Equal(view.Id, id));
        }

        private class Monitor : Gardalor.GUI.Videowall.IVideowallLocalViewManipulator
        {
            public MonitorInfo Info = new MonitorInfo();
            public ViewInfo Changed;
            public MonitorInfo GetMonitorInfo() => Info;
            public ViewInfo GetViewInfo() => Info.ViewInfos.FirstOrDefault();
            public void ChangeLocalView(ViewInfo viewInfo) { Changed = viewInfo; }
            public void ApplyMonitorInfo(MonitorInfo monitorInfo) { }
        }

        [Fact]
        public void VideowallControllerListsTheViewsOfAnotherConnectedClientsMonitorAndSetsItsView()
        {
            var camera = Guid.NewGuid();
            var current = View("current");
            var other = new ViewInfo { ViewInfoId = Guid.NewGuid(), ViewName = "other", GridType = GridTypes.Grid1X4 };
            var remote = new Monitor();
            remote.Info.ViewInfos.Add(other);
            remote.Info.ViewInfos.Add(new ViewInfo
            {
                ViewInfoId = current.Id,
                ViewName = "current",
                GridType = GridTypes.Grid1X4,
                GridCells = { new GridCellParameters { CellIndex = 2, ChannelId = camera } }
            });
            var hub = new Server.MessengerHub();
            var here = hub.Connect(new Gardalor.ConnectedClientInfo { ClientId = Guid.NewGuid() }, new Monitor());
            var monitorsChanged = 0;
            here.MonitorsConfigChanged += () => monitorsChanged++;
            var there = hub.Connect(new Gardalor.ConnectedClientInfo { ClientId = Guid.NewGuid() }, remote);
            var interactor = new Interactor { CurrentViewsController = new LocalViewsController(new BaseViewVm[] { current }, new Guid[0], current.Id) };
            var panel = new Gardalor.GUI.Videowall.Controller.VideowallControllerLeftPanelVm(interactor);

            var monitor = here.GetConnectedMonitors().Single();
            panel.UpdateRemoteViews(monitor.NullableMonitorInfo);

            Assert.Equal(1, monitorsChanged);
            Assert.Equal(there.Client.ClientId, monitor.MonitorId);
            Assert.Equal(new[] { "other", "current" }, panel.RemoteViews.Select(v => v.Name).ToArray());
            Assert.Same(panel.RemoteViews[1], panel.SelectedView);
            Assert.Equal(camera, panel.SelectedView.ViewCellConfigs.Single(c => c.CellPositionInGrid == 2).CellConfig.ChannelGuid);

            here.SetViewInfoOnConnectedMonitor(monitor.MonitorId, other);
            Assert.Same(other, remote.Changed);

            there.Dispose();
            Assert.Empty(here.GetConnectedMonitors());
        }

        private class Interactor : ILocalViewsInteractor
        {
#pragma warning disable 67
            public event Action CurrentLocalViewChanged;
            public event Action ExternalDataInitialized;
#pragma warning restore 67
            public readonly List<Guid> SetViews = new List<Guid>();

            public LocalViewVm CurrentLocalViewVm => CurrentViewsController.CurrentLocalViewVm;
            public Guid LastViewsSwitcherId { get; set; }
            public LocalViewsController CurrentViewsController { get; set; }
            public LocalViewsController MonitoringViewsController => CurrentViewsController;
            public LocalViewsController RemoteViewsController => CurrentViewsController;
            public LocalViewsController ArchiveViewsController => CurrentViewsController;

            public void SetView(Guid viewId)
            {
                SetViews.Add(viewId);
            }

            public void SetLocalViewFromAutoSwitchableView(Guid localViewId)
            {
                SetViews.Add(localViewId);
            }
        }

        private static AutoSwitcherViewsController SwitcherWithoutTimer(ILocalViewsInteractor interactor)
        {
            // The constructor makes a dispatcher timer of the running WPF application, which is not
            // there under Mono: the switcher is made without it and given its interactor.
            var switcher = (AutoSwitcherViewsController)FormatterServices.GetUninitializedObject(typeof(AutoSwitcherViewsController));
            typeof(AutoSwitcherViewsController).GetField("_localViewsInteractor", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(switcher, interactor);
            return switcher;
        }

        [Fact]
        public void AutoSwitcherMovesToTheNextViewAndWrapsAround()
        {
            var views = new[] { View("a"), View("b"), View("c") };
            var interactor = new Interactor
            {
                CurrentViewsController = new LocalViewsController(views, new Guid[0], views[0].Id),
                LastViewsSwitcherId = Guid.NewGuid()
            };
            var switcher = SwitcherWithoutTimer(interactor);

            for (var i = 0; i < 4; i++)
                switcher.SetNextLocalView();

            Assert.Equal(new[] { views[0].Id, views[1].Id, views[2].Id, views[0].Id }, interactor.SetViews);
            Assert.Equal(Guid.Empty, interactor.LastViewsSwitcherId);

            switcher.SetLocalViewByOrder(2);
            Assert.Same(views[2], interactor.CurrentViewsController.CurrentLocalViewVm);
            switcher.SetLocalViewByOrder(3);
            Assert.Same(views[2], interactor.CurrentViewsController.CurrentLocalViewVm);
        }

        private class ConfigReader : ICommonConfigReader
        {
            public CommonConfig Config { get; } = new CommonConfig();
            public bool ConfigExists => true;
            public CommonConfig GetCommonConfig() => Config;
        }

        private class Modes : IGridModesController
        {
#pragma warning disable 67
            public event Action GridModeChanged;
            public event Action<GridModeChangingEventArgs> GridModeChanging;
#pragma warning restore 67
            public Config.GridModes CurrentGridMode => Config.GridModes.Surveillance;
            public void SetGridMode(Config.GridModes gridMode) { }
            public void SetGridMode(Config.GridModes gridMode, Guid selectedCameraId) { }
        }

        [Fact]
        public void AutoSwitchingViewFromTheConfigSwitchesItsViewsOnItsTimer()
        {
            var path = NewViewsFile();
            try
            {
                var views = new[] { View("a"), View("b"), View("c") };
                var saved = NewProvider(path);
                foreach (var view in views)
                    saved.GetLocalViewsController().AddCreatedViewUnderPinned(view);
                saved.SaveViewsOnDisk();
                var configReader = new ConfigReader();
                var tour = new SecMapsSwitcher
                {
                    Id = Guid.NewGuid(),
                    Name = "tour",
                    Interval = 1,
                    Maps = new List<SecMap> { new SecMap { Id = views[2].Id }, new SecMap { Id = Guid.NewGuid() }, new SecMap { Id = views[0].Id } }
                };
                configReader.Config.SecMapsSwitchers.Add(tour);

                var controller = new LocalViewsProvider(configReader, path, null, null, new MonitorConfigProvider(new LocalConfig())).GetLocalViewsController();
                var interactor = new Interactor { CurrentViewsController = controller };
                var switcher = SwitcherWithoutTimer(interactor);
                var fields = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
                typeof(AutoSwitcherViewsController).GetField("_gridModesController", fields).SetValue(switcher, new Modes());
                // The dispatcher of this thread stands for the application's one that the constructor takes.
                var tick = (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), switcher, "OnSetNextLocalViewFromSwitchableView");
                typeof(AutoSwitcherViewsController).GetField("_timer", fields).SetValue(switcher,
                    new DispatcherTimer(TimeSpan.FromMilliseconds(1), DispatcherPriority.Normal, tick, Dispatcher.CurrentDispatcher));

                Assert.Equal(new[] { "c", "b", "a", "My view 1", "tour" }, controller.ViewVms.Select(v => v.Name).ToArray());
                switcher.SetAutoSwitchableView(tour.Id);
                Assert.Equal(tour.Id, interactor.LastViewsSwitcherId);
                Assert.Equal(new[] { views[2].Id }, interactor.SetViews);

                // Mono's dispatcher runs no timers: the test checks that the timer runs at the switcher's interval
                // and then ticks it.
                var timer = (DispatcherTimer)typeof(AutoSwitcherViewsController).GetField("_timer", fields).GetValue(switcher);
                Assert.True(timer.IsEnabled);
                Assert.Equal(TimeSpan.FromSeconds(1), timer.Interval);
                tick(timer, EventArgs.Empty);
                tick(timer, EventArgs.Empty);

                Assert.Equal(new[] { views[2].Id, views[0].Id, views[2].Id }, interactor.SetViews);
                switcher.StopAutoSwitchableView();
            }
            finally
            {
                File.Delete(path);
            }
        }
    
        [Fact]
        public void ViewsSelectorFollowsTheControllerAndReportsPicksAndSearchHits()
        {
            var views = new[] { View("Entrance"), View("Parking"), View("Hall") };
            var controller = new LocalViewsController(views, new Guid[0], views[1].Id);
            var search = new SearchVm();
            var vm = new ViewsSelectorVm(search);
            var picked = new List<BaseViewVm>();
            vm.LocalViewChanged += picked.Add;

            vm.Reinitialize(controller, Guid.Empty);

            Assert.Same(controller.ViewVms, vm.Items);
            Assert.Same(views[1], vm.SelectedView);
            Assert.Empty(picked);

            vm.SelectedView = views[2];
            vm.SelectedView = views[2];
            Assert.Equal(new BaseViewVm[] { views[2] }, picked);

            search.Text = "ent";
            // The search runs once typing has paused.
            for (var i = 0; i < 50 && !search.IsSearchOpened; i++)
                System.Threading.Thread.Sleep(50);
            Assert.Equal(new[] { "Entrance" }, search.SearchListContent.Cast<BaseViewVm>().Select(v => v.Name).ToArray());
            Assert.True(search.IsSearchOpened);

            search.SelectedItem = views[0];
            Assert.Same(views[0], vm.SelectedView);
            Assert.Equal(new BaseViewVm[] { views[2], views[0] }, picked);
            Assert.Empty(search.SearchListContent);
            Assert.Equal(string.Empty, search.Text);

            vm.Dispose();
        }
}
}
