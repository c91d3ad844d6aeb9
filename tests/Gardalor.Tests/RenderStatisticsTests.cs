using System;
using System.Threading;
using Gardalor.GUI;
using Gardalor.GUI.Video;
using Xunit;

namespace Gardalor.Tests
{
    public class RenderStatisticsTests
    {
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
