using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Config;
using Gardalor.GUI;
using GUISDK;
using Xunit;

namespace Gardalor.Tests
{
    public class ChannelTreeTests
    {
        internal class Tree : IExtendedTree
        {
            public TreeViewModel TopVisibleNode { get; set; }

            public void ExpandAllTree(bool isExpanded)
            {
            }

            public void AfterInitializeTree()
            {
            }
        }

        private static SecChannel Channel(string name)
        {
            return new SecChannel { Id = Guid.NewGuid(), Name = name };
        }

        [Fact]
        public void TreeShowsAllowedChannelsAndReportsTheCheckedOnes()
        {
            var entrance = Channel("Entrance");
            var parking = Channel("Parking");
            var hidden = Channel("Hidden");
            var building = new SecObject { Id = Guid.NewGuid(), Name = "Building" };
            building.channels.Add(parking);
            building.channels.Add(hidden);
            var root = new SecObject { Id = Guid.NewGuid(), Name = "Root" };
            root.channels.Add(entrance);
            root.childObjects.Add(building);
            root.childObjects.Add(new SecObject { Id = Guid.NewGuid(), Name = "Empty" });

            var tree = new Tree();
            var builder = new CheckableChannelTreeBuilder();
            var changed = new List<CheckableChannelTreeViewModel>();
            builder.CheckedStateChanged += changed.Add;
            builder.BuildChannelsTree(tree, root, new List<Guid> { entrance.Id, parking.Id }, false);

            Assert.Same(builder.TopVisibleNode, tree.TopVisibleNode);
            Assert.Equal(new[] { "Building", "Entrance" }, builder.TopVisibleNode.Children.Select(n => ((CheckableTreeViewModel)n).Header).ToArray());
            Assert.Null(builder.TopVisibleNode.GetNodeById(hidden.Id));

            builder.SetCheckedChannelsByGuid(new[] { parking.Id });
            Assert.Equal(new[] { parking.Id }, builder.GetCheckedChannelsGuids());
            Assert.Null(builder.TopVisibleNode.IsChecked);
            Assert.Empty(changed);

            builder.TopVisibleNode.GetNodeById(entrance.Id).IsChecked = true;
            Assert.True(builder.TopVisibleNode.IsChecked);
            Assert.Equal(entrance.Id, changed.Single().Description.Id);
            Assert.Equal(new[] { entrance.Id, parking.Id }.OrderBy(id => id), builder.GetCheckedChannelsGuids().OrderBy(id => id));
        }

        [Fact]
        public void CellSelectorMarksTheCellsCameraWithoutReportingItAndReportsThePick()
        {
            var entrance = Channel("Entrance");
            var parking = Channel("Parking");
            var building = new SecObject { Id = Guid.NewGuid(), Name = "Building" };
            building.channels.Add(parking);
            var root = new SecObject { Id = Guid.NewGuid(), Name = "Root" };
            root.channels.Add(entrance);
            root.childObjects.Add(building);

            // As the cell menu's popup builds it: the tree, then the cell's own camera marked.
            var selector = new Gardalor.GUI.Grids.ContextMenu.ChannelSelectorForCellVm(root, new List<Guid> { entrance.Id, parking.Id }, entrance.Id);
            var picked = new List<Guid>();
            selector.ChannelSelected += picked.Add;
            var tree = new Tree();
            selector.BuildChannelTree(tree);
            selector.SelectInitialChannel();

            var top = (CheckableChannelTreeViewModel)tree.TopVisibleNode;
            Assert.True(top.GetNodeById(entrance.Id).IsSelected);
            Assert.Empty(picked);

            top.GetNodeById(parking.Id).IsSelected = true;
            Assert.Equal(new[] { parking.Id }, picked);
        }

        [Fact]
        public void CameraTimeZoneIsTheZoneOfItsServerUnlessTheClientZoneIsForced()
        {
            var otherZone = TimeZoneInfo.GetSystemTimeZones().First(zone => zone.BaseUtcOffset != TimeZoneInfo.Local.BaseUtcOffset);
            var config = new CommonConfig();
            var server = new SecServer { Id = Guid.NewGuid(), TimeZoneId = otherZone.Id };
            config.Servers.Add(server);
            var camera = new SecChannel { Id = Guid.NewGuid(), ServerId = server.Id };
            config.ChannelsConfig.SecChannels.Add(camera);
            var reader = new ConfigReader(config);

            var provider = new TimeZoneSettingsProvider(reader, false);
            Assert.Equal(otherZone.Id, provider.GetCameraTimeZoneOrLocal(camera.Id).Id);
            Assert.Equal(TimeZoneInfo.Local.Id, provider.GetCameraTimeZoneOrLocal(Guid.NewGuid()).Id);
            Assert.True(provider.ConsiderTimeZones);
            Assert.Equal(new[] { TimeZoneInfo.Local.Id, otherZone.Id }, provider.AllUsedTimeZones.Select(zone => zone.Id).ToArray());

            var forced = new TimeZoneSettingsProvider(reader, true);
            Assert.Equal(TimeZoneInfo.Local.Id, forced.GetCameraTimeZoneOrLocal(camera.Id).Id);
            Assert.False(forced.ConsiderTimeZones);
        }

        private class ConfigReader : ICommonConfigReader
        {
            private readonly CommonConfig _config;

            public ConfigReader(CommonConfig config)
            {
                _config = config;
            }

            public bool ConfigExists => true;

            public CommonConfig GetCommonConfig()
            {
                return _config;
            }
        }
    }
}
