using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Gardalor.Archiving;
using Gardalor.Config;
using Gardalor.GUI.CrossCameraTracking;
using Gardalor.GUI.LocalViews;
using Gardalor.GUI.Videowall;
using Xunit;

namespace Gardalor.Tests
{
    public class ViewsLogicTests
    {
        [Fact]
        public void GridTypeSelectorDisablesLayoutsTooSmallForTheChannels()
        {
            var vm = new GridTypeSelectorVm(GridTypes.Grid1X1, new List<GridTypes> { GridTypes.Grid1X1, GridTypes.Grid4X2, GridTypes.Grid3X3WithoutCenterS, GridTypes.Grid4X4 });
            var changes = 0;
            vm.GridTypeChanged += () => changes++;

            vm.UpdateGridTypesAvailability(5);

            Assert.Equal(new[] { false, false, true, true }, vm.AvailableGridTypes.Select(t => t.IsAvailable).ToArray());
            Assert.Equal(GridTypes.Grid3X3WithoutCenterS, vm.SelectedGridType.GridType);
            Assert.Equal(1, changes);

            vm.UpdateGridTypeSelector(GridTypes.Grid4X2, 2);

            Assert.Equal(GridTypes.Grid4X2, vm.SelectedGridType.GridType);
            Assert.All(vm.AvailableGridTypes.Skip(1), t => Assert.True(t.IsAvailable));
            Assert.False(vm.AvailableGridTypes[0].IsAvailable);
        }

        [Fact]
        public void CrossCameraPatternsGoIntoTheirGroupByTime()
        {
            var groupA = Guid.NewGuid();
            var groupB = Guid.NewGuid();
            var t0 = new DateTime(2026, 1, 1, 10, 0, 0, DateTimeKind.Utc);
            var patterns = new List<FramePartLink>
            {
                new FramePartLink { GroupId = groupA, timestmp = t0 },
                new FramePartLink { GroupId = groupA, timestmp = t0.AddSeconds(10) },
                new FramePartLink { GroupId = groupB, timestmp = t0.AddSeconds(20) }
            };
            var finder = new CrossCameraTrackingPositionFinder();

            Assert.Equal(1, finder.FindPositionForPattern(new FramePartLink { GroupId = groupA, timestmp = t0.AddSeconds(5) }, patterns));
            Assert.Equal(2, finder.FindPositionForPattern(new FramePartLink { GroupId = groupA, timestmp = t0.AddSeconds(30) }, patterns));
            Assert.Equal(3, finder.FindPositionForPattern(new FramePartLink { GroupId = groupB, timestmp = t0.AddSeconds(25) }, patterns));
            Assert.Equal(2, finder.FindPositionForPattern(new FramePartLink { GroupId = Guid.NewGuid(), timestmp = t0.AddSeconds(15) }, patterns));
            Assert.Equal(0, finder.FindPositionForPattern(new FramePartLink { GroupId = Guid.NewGuid(), timestmp = t0.AddSeconds(-1) }, patterns));
        }

        [Fact]
        public void CrossCameraPatternsByDistanceGoIntoTheirGroupByColorDistance()
        {
            var group = Guid.NewGuid();
            var patterns = new List<FramePartLink>
            {
                new FramePartLink { GroupId = group, ColorDistance = 0.1 },
                new FramePartLink { GroupId = group, ColorDistance = 0.5 }
            };
            IPositionFinder finder = new CrossCameraTrackingPositionFinderByDist();

            Assert.Equal(0, finder.FindPositionForPattern(new FramePartLink { GroupId = group, ColorDistance = 0.05 }, patterns));
            Assert.Equal(1, finder.FindPositionForPattern(new FramePartLink { GroupId = group, ColorDistance = 0.3 }, patterns));
            Assert.Equal(2, finder.FindPositionForPattern(new FramePartLink { GroupId = Guid.NewGuid(), ColorDistance = 0.9 }, patterns));
        }

        private class MouseController : IVideowallMouseController
        {
            public readonly List<string> Changes = new List<string>();

            public void MonitorChangedToExternal() { Changes.Add("external"); }

            public void MonitorChangedToLocal() { Changes.Add("local"); }

#pragma warning disable 67
            public event Action<int, int> MouseOffsetGot;
#pragma warning restore 67
        }

        [Fact]
        public void VideowallMouseCrossesFromTheLocalToTheRemoteMonitorAndBack()
        {
            var local = new VideowallMonitorVm { MonitorId = Guid.NewGuid(), ComputerId = Guid.NewGuid(), Location = new Rectangle(0, 0, 100, 100) };
            var remote = new VideowallMonitorVm { MonitorId = Guid.NewGuid(), ComputerId = Guid.NewGuid(), Location = new Rectangle(101, 0, 100, 100) };
            var controller = new MouseController();
            var calculator = new VideowallPositionCalculator(controller, new List<VideowallMonitorVm> { local, remote })
            {
                ControlClient = local,
                VideowallPosition = new Point(50, 50)
            };

            Assert.Equal(new Point(90, 50), calculator.CalculateVideowallPosition(40, 0));
            Assert.False(calculator.IsMouseOnRemoteMonitor());

            calculator.CalculateVideowallPosition(30, 0);

            Assert.True(calculator.IsMouseOnRemoteMonitor());
            Assert.Same(remote, calculator.FindFitMonitor());
            Assert.Equal(new Point(19, 50), calculator.GetLocalPositionOnMonitor());
            Assert.Equal(new[] { "external" }, controller.Changes);

            calculator.CalculateVideowallPosition(500, 500);
            Assert.Equal(new Point(120, 50), calculator.VideowallPosition);

            calculator.CalculateVideowallPosition(-60, 0);

            Assert.False(calculator.IsMouseOnRemoteMonitor());
            Assert.Equal(new[] { "external", "local" }, controller.Changes);
        }

        [Fact]
        public void VideowallMouseStaysPutInsteadOfEnteringAGapBetweenMonitors()
        {
            // The remote monitor is half as high as the local one, so the wall has an empty corner under it.
            var local = new VideowallMonitorVm { MonitorId = Guid.NewGuid(), ComputerId = Guid.NewGuid(), Location = new Rectangle(0, 0, 100, 100) };
            var remote = new VideowallMonitorVm { MonitorId = Guid.NewGuid(), ComputerId = Guid.NewGuid(), Location = new Rectangle(101, 0, 100, 50) };
            var controller = new MouseController();
            var calculator = new VideowallPositionCalculator(controller, new List<VideowallMonitorVm> { local, remote })
            {
                ControlClient = local,
                VideowallPosition = new Point(50, 50)
            };

            Assert.Equal(new Point(50, 50), calculator.CalculateVideowallPosition(100, 30));
            Assert.Same(local, calculator.FindFitMonitor());
            Assert.Empty(controller.Changes);

            Assert.Equal(new Point(150, 20), calculator.CalculateVideowallPosition(100, -30));
            Assert.True(calculator.IsMouseOnRemoteMonitor());
            Assert.Equal(new[] { "external" }, controller.Changes);
        }
    }
}
