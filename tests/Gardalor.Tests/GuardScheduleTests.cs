using Gardalor.Config;
using Xunit;

namespace Gardalor.Tests
{
    public class GuardScheduleTests
    {
        [Fact]
        public void SlotIsInsideOnlyWhenIntervalsOfItsStatusCoverItWholly()
        {
            var day = DayIntervals.StandartDay;
            var intervals = new DayIntervals();
            intervals.AddInterval(day.AddHours(8), day.AddHours(8.5), SelectedStatus.On);
            intervals.AddInterval(day.AddHours(8.5), day.AddHours(9), SelectedStatus.On);
            intervals.AddInterval(day.AddHours(23.5), day.AddDays(1), SelectedStatus.ByIntruder);

            Assert.True(intervals.IsIntervalInside(day.AddHours(8), day.AddHours(9), SelectedStatus.On));
            Assert.False(intervals.IsIntervalInside(day.AddHours(8.5), day.AddHours(9.5), SelectedStatus.On));
            Assert.False(intervals.IsIntervalInside(day.AddHours(8), day.AddHours(9), SelectedStatus.ByIntruder));
            Assert.True(intervals.IsIntervalInside(day.AddHours(23.5), day.AddDays(1), SelectedStatus.ByIntruder));
        }
    }
}
