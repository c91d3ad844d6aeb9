using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Gardalor.GUI.InputControllers;
using Gardalor.InputControllers;
using Gardalor.InputControllers.Actions;
using Xunit;

namespace Gardalor.Tests
{
    public class InputControllersTests
    {
        private class ForwardAction : ActionTypeBase
        {
        }

        private class Controller : IInputController
        {
            public Controller(Guid id, string name, Guid serviceId)
            {
                Id = id;
                Name = name;
                ServiceId = serviceId;
            }

            public Guid Id { get; }

            public string Name { get; }

            public Guid ServiceId { get; }

            public event EventHandler<AxisStateChangedEventArg> AxisStateChanged;

            public event EventHandler<InputControllerButtonEventArg> ButtonDown;

            public event EventHandler<InputControllerButtonEventArg> ButtonUp;
        }

        private class Service : IInputControllerService
        {
            private readonly IInputController[] _devices;

            public Service(params IInputController[] devices)
            {
                _devices = devices;
            }

            public Task<IEnumerable<IInputController>> FindDevicesAsync(bool runningOnMainMonitor)
            {
                return Task.FromResult<IEnumerable<IInputController>>(_devices);
            }
        }

        [Theory]
        [InlineData(0, 0)]
        [InlineData(1, 1)]
        [InlineData(14, 1)]
        [InlineData(15, 2)]
        [InlineData(28, 2)]
        [InlineData(29, 5)]
        [InlineData(50, 10)]
        [InlineData(60, 20)]
        [InlineData(85, 60)]
        [InlineData(86, 120)]
        [InlineData(127, 120)]
        [InlineData(-5, 120)]
        public void IntensityGivesArchiveSpeed(int intensity, double speed)
        {
            var action = new ActivatedAction(new ForwardAction(), intensity);

            Assert.Equal(speed, action.ArchiveSpeedFromIntensity);
        }

        [Fact]
        public void ActionKeepsItsTypeAndStartsAtZeroIntensity()
        {
            var type = new ForwardAction();
            var action = new ActivatedAction(type);

            Assert.Same(type, action.ActionType);
            Assert.Equal(0, action.Intensity);
            Assert.Equal(0, action.ArchiveSpeedFromIntensity);
        }

        [Theory]
        [InlineData(0.5, 1, 0.5)]
        [InlineData(0.5, 1.5, 0.75)]
        [InlineData(0.9, 2, 1)]
        [InlineData(-0.9, 2, -1)]
        [InlineData(0.5, 0, 0.666666667)]
        [InlineData(0.2, 0, 0.333333333)]
        [InlineData(0.1, 0, 0)]
        [InlineData(0.5, 0.4, 0.4)]
        [InlineData(-0.45, 0.99, -0.428571429)]
        public void SensitivityRecalculatesAxisValue(double axis, double sensitivity, double expected)
        {
            Assert.Equal(expected, InputControllerSensivityHelper.Recalc(axis, sensitivity), 6);
        }

        [Fact]
        public async Task SearcherKeepsTheAxisServiceCopyOfAnAxisDevice()
        {
            Guid shared = Guid.NewGuid(), single = Guid.NewGuid();
            var directAxis = new Controller(shared, "Axis T8311", InputControllersSearcher.DirectInputServiceId);
            var axisAxis = new Controller(shared, "AXIS T8311", InputControllersSearcher.AxisControllerServiceId);
            var joystick = new Controller(single, "Joystick", InputControllersSearcher.DirectInputServiceId);

            var found = await InputControllersSearcher.FindUniqueInputControllersAsync(new IInputControllerService[]
            {
                new Service(directAxis, joystick),
                new Service(axisAxis)
            });

            Assert.Equal(new IInputController[] { joystick, axisAxis }, found);
        }

        [Fact]
        public async Task SearcherKeepsTheDirectInputCopyOfAnotherDevice()
        {
            Guid shared = Guid.NewGuid();
            var direct = new Controller(shared, "Gamepad", InputControllersSearcher.DirectInputServiceId);
            var axis = new Controller(shared, "Gamepad", InputControllersSearcher.AxisControllerServiceId);

            var found = await InputControllersSearcher.FindUniqueInputControllersAsync(new IInputControllerService[]
            {
                new Service(axis), new Service(direct)
            });

            Assert.Equal(new IInputController[] { direct }, found);
        }

        [Fact]
        public async Task SearcherWithNoServicesFindsNothing()
        {
            var found = await InputControllersSearcher.FindUniqueInputControllersAsync(Enumerable.Empty<IInputControllerService>());

            Assert.Empty(found);
        }
    }
}
