using System;
using System.Collections.Generic;
using System.Windows;
using Gardalor.GUI;
using Gardalor.IpDevices;
using Gardalor.IpDevices.Commands;
using Gardalor.IpDevices.PTZ;
using Xunit;

namespace Gardalor.Tests
{
    public class PtzCommandPreparerTests
    {
        private readonly Guid _token = Guid.NewGuid();
        private readonly Guid _channelId = Guid.NewGuid();
        private readonly List<PtzCommand> _sent = new List<PtzCommand>();

        private PtzCommandPreparer Preparer(PtzCapabilities caps = null)
        {
            var preparer = new PtzCommandPreparer(PtzPriorityLevel.Normal, _token, _channelId) { VideoStreamType = StreamTypes.RealtimeMain };
            if (caps != null)
            {
                preparer.SetCapabilities(caps);
            }
            preparer.CommandPrepared += _sent.Add;
            return preparer;
        }

        [Fact]
        public void CommandsCarryTheChannelAndPriorityOfThePreparer()
        {
            var preparer = Preparer();

            preparer.MoveToHome();
            preparer.SetPreset(3);
            preparer.StartTour(Guid.Empty);

            Assert.Collection(_sent,
                c => Assert.IsType<GoHomePtzCommand>(c),
                c => Assert.Equal(3, Assert.IsType<GoToPresetPtzCommand>(c).PresetIndex),
                c => Assert.IsType<StartTourPtzCommand>(c));
            Assert.All(_sent, c =>
            {
                Assert.Equal(_channelId, c.ChannelId);
                Assert.Equal(_token, c.PtzPriorityToken);
                Assert.Equal(PtzPriorityLevel.Normal, c.PtzPriorityLevel);
            });
        }

        [Fact]
        public void ContinuousMoveStartsAtOnceAndStopEndsIt()
        {
            var preparer = Preparer();

            preparer.StartMove(20, -10);
            preparer.Stop();
            preparer.Stop();

            var move = Assert.IsType<StartMovePtzCommand>(_sent[0]);
            Assert.Equal((20, -10, StreamTypes.RealtimeMain), (move.PanSpeed, move.TiltSpeed, move.StreamType));
            Assert.IsType<StopPtzCommand>(_sent[1]);
            Assert.Equal(2, _sent.Count);
        }

        [Fact]
        public void MoveInADirectionWithoutContinuousSupportIsSentAsSteps()
        {
            var preparer = Preparer(new PtzCapabilities { SupportedContiniousMoveDirections = PanTiltDirection.Left | PanTiltDirection.Right });

            preparer.StartMove(-20, 0);
            preparer.StartMove(0, 20);
            preparer.StartMove(0, 30);

            Assert.IsType<StartMovePtzCommand>(_sent[0]);
            var step = Assert.IsType<MovePtzCommand>(_sent[1]);
            Assert.Equal((0, 20), (step.PanSpeed, step.TiltSpeed));
            Assert.Equal(2, _sent.Count);
        }

        [Fact]
        public void DiagonalMoveWithoutDiagonalSupportUsesAnAxisThatMoves()
        {
            var preparer = Preparer(new PtzCapabilities { SupportedContiniousMoveDirections = PanTiltDirection.Up | PanTiltDirection.Right });

            preparer.StartMove(10, 10);
            preparer.StopCameraMove();
            preparer.StartMove(-10, -10);

            Assert.IsType<StartMovePtzCommand>(_sent[0]);
            var stopMove = Assert.IsType<StartMovePtzCommand>(_sent[1]);
            Assert.Equal((0, 0), (stopMove.PanSpeed, stopMove.TiltSpeed));
            Assert.IsType<StopPtzCommand>(_sent[2]);
            Assert.IsType<MovePtzCommand>(_sent[3]);
        }

        [Fact]
        public void DiagonalMoveWithThatDiagonalSupportedMovesContinuously()
        {
            var preparer = Preparer(new PtzCapabilities { SupportedContiniousMoveDirections = PanTiltDirection.Left | PanTiltDirection.UpRight });

            preparer.StartMove(10, 10);

            var move = Assert.IsType<StartMovePtzCommand>(_sent[0]);
            Assert.Equal((10, 10), (move.PanSpeed, move.TiltSpeed));
        }

        [Fact]
        public void ZoomAndFocusFollowTheCameraSupport()
        {
            var preparer = Preparer(new PtzCapabilities { ContiniousZoomSupports = true, ContiniousFocusSupports = false });

            preparer.StartZoom(40);
            preparer.StartFocus(1);
            preparer.StopCameraZoom();
            preparer.StopCameraFocus();

            Assert.Equal(40, Assert.IsType<StartZoomPtzCommand>(_sent[0]).Speed);
            Assert.Equal(1, Assert.IsType<ChangeFocusPtzCommand>(_sent[1]).Speed);
            Assert.Equal(0, Assert.IsType<StartZoomPtzCommand>(_sent[2]).Speed);
            Assert.IsType<StopPtzCommand>(_sent[3]);
            Assert.Equal(4, _sent.Count);
        }

        [Fact]
        public void StepZoomStartsAtHalfSpeedWithoutContinuousZoom()
        {
            var preparer = Preparer(new PtzCapabilities { ContiniousZoomSupports = false });

            preparer.StartZoom(-5, 5, 100);
            preparer.StartZoom(-5, 5, 100);
            preparer.StopCameraZoom();

            Assert.Equal(-50, Assert.IsType<ZoomPtzCommand>(_sent[0]).Speed);
            Assert.IsType<StopPtzCommand>(_sent[1]);
            Assert.Equal(2, _sent.Count);
        }

        [Fact]
        public void PointAndAreaAreScaledToTheFrameSize()
        {
            var preparer = Preparer();
            preparer.SetFrameSize(new Size(1920, 1080));

            preparer.MoveTo(0.5, 0.25);
            preparer.AreaZoom(new Rect(0.1, 0.2, 0.5, 0.5));

            var moveTo = Assert.IsType<MoveToPtzCommand>(_sent[0]);
            Assert.Equal(new Point(960, 270), moveTo.Position);
            Assert.Equal(new Size(1920, 1080), moveTo.ViewSize);
            var area = Assert.IsType<ShowRectPtzCommand>(_sent[1]);
            Assert.Equal(new Rect(192, 216, 960, 540), area.Area);
        }

        [Fact]
        public void StopWithoutAContinuousCommandSendsNothing()
        {
            var preparer = Preparer();

            preparer.Stop();
            preparer.StopCameraMove();
            preparer.StopCameraZoom();
            preparer.StopCameraFocus();

            Assert.Empty(_sent);
        }

        [Theory]
        [InlineData(PanTiltDirection.Up, PanTiltDirection.Top)]
        [InlineData(PanTiltDirection.DownLeft, PanTiltDirection.LeftBottom)]
        [InlineData(PanTiltDirection.All, PanTiltDirection.Any)]
        public void NewDirectionNamesAreTheOldValues(PanTiltDirection newName, PanTiltDirection oldName)
        {
            Assert.Equal(oldName, newName);
        }
    }
}
