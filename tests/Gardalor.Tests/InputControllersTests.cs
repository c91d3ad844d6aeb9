using System.Linq;
using System.Threading.Tasks;
using Gardalor.GUI;
using Gardalor.GUI.InputControllers;
using Gardalor.InputControllers.Actions;
using Server;
using Xunit;

namespace Gardalor.Tests
{
    [Collection(ServerStandInTests.Collection)]
    public class InputControllersTests
    {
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
            var action = new ActivatedAction(new PlayArchiveForwardActionType(), intensity);

            Assert.Equal(speed, action.ArchiveSpeedFromIntensity);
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
        public async Task SearcherKeepsEachDeviceOnceAndTheAxisServiceCopyOfAnAxisController()
        {
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());

            var found = await InputControllersSearcher.FindUniqueInputControllersAsync(server.InputControllerServices, true);

            Assert.Equal(new[] { "Joystick", "Axis controller" }, found.Select(c => c.Name));
            Assert.Equal(InputControllersSearcher.AxisControllerServiceId, found[1].ServiceId);
        }
    }
}
