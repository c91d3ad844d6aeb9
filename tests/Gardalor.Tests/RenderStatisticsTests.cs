using System;
using System.Threading;
using Gardalor.GUI;
using Gardalor.GUI.Video;
using Gardalor.Util;
using Xunit;

namespace Gardalor.Tests
{
    public class RenderStatisticsTests
    {
        private static readonly DateTime Start = new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private class Cell : IRenderableCell
        {
            public int Renders;
            public DateTime FrameTime;

            public event Action StateChanged;

            public Guid Id { get; } = Guid.NewGuid();

            public bool IsReadyForRendering { get; set; } = true;

            public void RenderBufferedVideoFrame(DateTime nowUtc, IRenderStatisticCollector renderStatisticCollector)
            {
                Interlocked.Increment(ref Renders);
                renderStatisticCollector.Collect(this, FrameTime);
                StateChanged?.Invoke();
            }
        }

        [Fact]
        public void TimestampsGiveAverageAndExtremeIntervals()
        {
            var statistics = new DateTimeFlowStatistics(5000, 5, 3000);
            for (int i = 0; i < 4; i++)
            {
                statistics.Add(Start.AddMilliseconds(i * 40));
            }
            Assert.Equal(0, statistics.Avg);

            statistics.Add(Start.AddMilliseconds(200));

            Assert.Equal(50, statistics.Avg, 6);
            Assert.Equal(80, statistics.Max, 6);
            Assert.Equal(40, statistics.Min, 6);
        }

        [Fact]
        public void TimestampsOlderThanTheWindowAreDropped()
        {
            var statistics = new DateTimeFlowStatistics(1000, 2, 3000);
            statistics.Add(Start);
            statistics.Add(Start.AddMilliseconds(500));
            statistics.Add(Start.AddMilliseconds(2000));

            Assert.Equal(0, statistics.Avg);
            statistics.Add(Start.AddMilliseconds(2100));
            Assert.Equal(2, statistics.Count);
            Assert.Equal(100, statistics.Avg, 6);
            statistics.Clear();
            Assert.Equal(0, statistics.Max);
        }

        [Fact]
        public void ValuesGiveAverageExtremesAndFreshness()
        {
            var statistics = new DoubleFlowStatistics(250, 2, 3);
            statistics.Add(10, Start);
            Assert.Equal(0, statistics.Avg);
            Assert.False(statistics.IsStatisticsActual(5000, Start));

            statistics.Add(20, Start.AddMilliseconds(100));
            statistics.Add(30, Start.AddMilliseconds(200));
            statistics.Add(60, Start.AddMilliseconds(240));

            Assert.Equal(3, statistics.Count);
            Assert.Equal(110 / 3.0, statistics.Avg, 6);
            Assert.Equal(60, statistics.Max);
            Assert.Equal(20, statistics.Min);
            Assert.True(statistics.IsStatisticsActual(5000, Start.AddSeconds(5)));
            Assert.False(statistics.IsStatisticsActual(5000, Start.AddSeconds(6)));
            statistics.Add(1, Start.AddMilliseconds(600));
            Assert.Equal(1, statistics.Count);
        }

        [Fact]
        public void RenderPassDrawsOnlyReadyCellsAndCollectsTheirDebugStatistics()
        {
            using (var service = new GlobalRenderService(60000))
            {
                var ready = new Cell { FrameTime = DateTime.UtcNow.AddMilliseconds(-30) };
                var waiting = new Cell { IsReadyForRendering = false };
                service.AddToRendering(ready);
                service.AddToRendering(waiting);
                service.AddToRendering(ready);
                Assert.True(SpinWait.SpinUntil(() => ready.Renders == 1, 5000));
                service.SetIsCalculateDebugStatistic(true);

                DateTime later = DateTime.UtcNow.AddMinutes(1);
                for (int i = 0; i < 5; i++)
                {
                    service.RenderOnce(later.AddMilliseconds(i * 20));
                }

                Assert.True(ready.Renders >= 5);
                Assert.Equal(0, waiting.Renders);
                Assert.True(service.GetCurrentRenderingStatistics(ready).Count >= 5);
                Assert.True(service.GetCurrentDelayStatistic(ready).Min >= 30);
                Assert.Equal(0, service.GetCurrentExceed80MsStatistic(ready).Max);
                Assert.Equal(20, service.RenderingInvokeStatistics.Avg, 6);

                var viewerStatistic = new SingleRenderStatisctic(ready, service);
                Assert.Same(service.GetCurrentDelayStatistic(ready), viewerStatistic.GetCurrentDelayStatistic());
                Assert.Same(service.RenderingThreadStatistics, viewerStatistic.RenderingThreadStatistics);

                service.SetIsCalculateDebugStatistic(false);
                Assert.Null(service.GetCurrentRenderingStatistics(ready));
            }
        }

        [Fact]
        public void RenderThreadRunsWhileCellsAreAdded()
        {
            using (var service = new GlobalRenderService(5))
            {
                var cell = new Cell();
                service.AddToRendering(cell);
                SpinWait.SpinUntil(() => cell.Renders >= 3, 5000);
                service.RemoveFromRendering(cell);
                int renders = cell.Renders;
                Thread.Sleep(50);

                Assert.True(renders >= 3);
                Assert.Equal(renders, cell.Renders);
                Assert.Null(service.GetCurrentRenderingStatistics(cell));
                Assert.Throws<ArgumentNullException>(() => service.AddToRendering(null));
            }
        }
    }
}
