using Gardalor.Config;
using Gardalor.GUI;
using Xunit;

namespace Gardalor.Tests
{
    public class RotationModesTests
    {
        [Theory]
        [InlineData(RotationModes.Original, false, 0)]
        [InlineData(RotationModes.Mode90, true, 90)]
        [InlineData(RotationModes.Mode180, false, 180)]
        [InlineData(RotationModes.Mode270, true, -90)]
        public void RotationGivesQuarterTurnAndAngle(RotationModes mode, bool quarterTurn, double angle)
        {
            Assert.Equal(quarterTurn, mode.IsRotatedBy90());
            Assert.Equal(angle, mode.GetRotationAngle());
        }
    }
}
